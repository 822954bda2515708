// Stand-in for the Unity engine: internal, the player loop and the objects' lifecycle. Holds the live
// objects, calls Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy as Unity does,
// runs Invoke timers, and destroys objects at the end of the frame. EngineHost is its public face.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class EngineLoop
	{
		private sealed class PendingDestroy
		{
			public Object m_pObject;
			public double m_dDue;
		}

		private sealed class InvokeTimer
		{
			public MonoBehaviour m_pOwner;
			public string m_sMethod;
			public double m_dDue;
		}

		internal static readonly List<GameObject> s_lGameObjects = new List<GameObject>();
		private static readonly List<Component> s_lComponents = new List<Component>();
		private static readonly List<Component> s_lPendingStart = new List<Component>();
		private static readonly List<PendingDestroy> s_lPendingDestroy = new List<PendingDestroy>();
		private static readonly List<InvokeTimer> s_lInvokes = new List<InvokeTimer>();
		// While suspended (a scene being built, a hierarchy being copied) no lifecycle call is made; the
		// objects touched meanwhile are brought up to date when it ends.
		private static int s_iSuspend;
		private static readonly List<GameObject> s_lSuspended = new List<GameObject>();
		private static readonly HashSet<GameObject> s_hSuspended = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		private static double s_dNextFixedTime;
		private static bool s_bInFrame;
		private static bool s_bQuitSent;

		internal static void Clear()
		{
			// Live roots are destroyed with their OnDisable/OnDestroy, so the statics they keep
			// (managers, root lists, pools) let go of them.
			foreach (GameObject pObject in s_lGameObjects.ToArray())
			{
				if (Object.IsAlive(pObject) && pObject.m_pTransform.m_pParent == null)
				{
					try
					{
						DestroyNow(pObject, true);
					}
					catch (Exception pException)
					{
						Debug.LogException(pException);
					}
				}
			}
			foreach (GameObject pObject in s_lGameObjects)
			{
				foreach (Component pComponent in pObject.m_lComponents)
					pComponent.m_bDestroyed = true;
				pObject.m_bDestroyed = true;
			}
			s_lGameObjects.Clear();
			s_lComponents.Clear();
			s_lPendingStart.Clear();
			s_lPendingDestroy.Clear();
			s_lInvokes.Clear();
			s_lSuspended.Clear();
			s_hSuspended.Clear();
			s_iSuspend = 0;
			s_dNextFixedTime = 0;
			s_bInFrame = false;
			s_bQuitSent = false;
			CoroutineScheduler.Clear();
		}

		internal static void RegisterGameObject(GameObject pObject)
		{
			s_lGameObjects.Add(pObject);
			if (s_iSuspend > 0)
				Touch(pObject);
		}

		private static void Touch(GameObject pObject)
		{
			if (s_hSuspended.Add(pObject))
				s_lSuspended.Add(pObject);
		}

		internal static void RegisterComponent(Component pComponent)
		{
			s_lComponents.Add(pComponent);
		}

		#region Lifecycle

		internal static void BeginSuspend()
		{
			s_iSuspend++;
		}

		internal static void EndSuspend()
		{
			if (--s_iSuspend > 0)
				return;
			s_iSuspend = 0;
			GameObject[] aTouched = s_lSuspended.ToArray();
			s_lSuspended.Clear();
			s_hSuspended.Clear();
			foreach (GameObject pObject in aTouched)
				SyncTree(pObject);
		}

		// Brings an object and its children up to date with their active state.
		internal static void SyncTree(GameObject pObject)
		{
			if (s_iSuspend > 0)
			{
				Touch(pObject);
				return;
			}
			SyncComponents(pObject);
			foreach (Transform pChild in pObject.m_pTransform.m_lChildren.ToArray())
				SyncTree(pChild.m_pGameObject);
		}

		private static void SyncComponents(GameObject pObject)
		{
			foreach (Component pComponent in pObject.m_lComponents.ToArray())
				Sync(pComponent);
		}

		// Awake once the object is active in the hierarchy (enabled or not); OnEnable/OnDisable as the
		// component turns on or off; coroutines stop when the object is deactivated.
		internal static void Sync(Component pComponent)
		{
			GameObject pObject = pComponent.m_pGameObject;
			if (pComponent.m_bDestroyed || pObject == null || pComponent is Transform)
				return;
			if (s_iSuspend > 0)
			{
				Touch(pObject);
				return;
			}

			bool bActive = pObject.activeInHierarchy;
			if (bActive && !pComponent.m_bAwoken)
			{
				pComponent.m_bAwoken = true;
				Messages.Call(pComponent, "Awake");
				if (pComponent.m_bDestroyed)
					return;
				bActive = pObject.activeInHierarchy;
			}

			bool bOn = bActive && pComponent.IsEnabledForLifecycle;
			if (bOn && !pComponent.m_bOn)
			{
				pComponent.m_bOn = true;
				if (!pComponent.m_bStarted)
					s_lPendingStart.Add(pComponent);
				Messages.Call(pComponent, "OnEnable");
			}
			else if (!bOn && pComponent.m_bOn)
			{
				pComponent.m_bOn = false;
				Messages.Call(pComponent, "OnDisable");
			}

			if (!pObject.activeInHierarchy && pComponent is MonoBehaviour)
				CoroutineScheduler.StopAll((MonoBehaviour)pComponent);
		}

		private static void RunStarts()
		{
			while (s_lPendingStart.Count > 0)
			{
				Component[] aPending = s_lPendingStart.ToArray();
				s_lPendingStart.Clear();
				foreach (Component pComponent in aPending)
				{
					if (pComponent.m_bDestroyed || pComponent.m_bStarted || !pComponent.m_bOn)
						continue;
					pComponent.m_bStarted = true;
					object pResult = Messages.Call(pComponent, "Start");
					if (pResult is System.Collections.IEnumerator && pComponent is MonoBehaviour)
						((MonoBehaviour)pComponent).StartCoroutine((System.Collections.IEnumerator)pResult);
				}
			}
		}

		// Sends a per-frame message to every started component that is on.
		private static void CallOnAll(string sMessage)
		{
			foreach (Component pComponent in s_lComponents.ToArray())
			{
				if (pComponent.m_bOn && pComponent.m_bStarted && !pComponent.m_bDestroyed && Messages.Has(pComponent.GetType(), sMessage))
					Messages.Call(pComponent, sMessage);
			}
		}

		// Sends a message with an argument to the scripts on active objects (OnApplicationPause, OnLevelWasLoaded...).
		internal static void SendToAll(string sMessage, object pValue, bool bArgGiven)
		{
			foreach (Component pComponent in s_lComponents.ToArray())
			{
				if (!pComponent.m_bDestroyed && pComponent is MonoBehaviour && pComponent.m_pGameObject.activeInHierarchy)
					Messages.Call(pComponent, sMessage, pValue, bArgGiven, out object pResult);
			}
		}

		#endregion

		#region Destroy

		internal static void QueueDestroy(Object pObject, float fDelay)
		{
			if (!Object.IsAlive(pObject))
				return;
			s_lPendingDestroy.Add(new PendingDestroy { m_pObject = pObject, m_dDue = Time.s_dTime + Math.Max(0f, fDelay) });
		}

		internal static void ProcessDestroys()
		{
			while (true)
			{
				List<Object> lDue = new List<Object>();
				for (int i = 0; i < s_lPendingDestroy.Count; i++)
				{
					if (s_lPendingDestroy[i].m_dDue <= Time.s_dTime)
					{
						lDue.Add(s_lPendingDestroy[i].m_pObject);
						s_lPendingDestroy.RemoveAt(i--);
					}
				}
				if (lDue.Count == 0)
					return;
				foreach (Object pObject in lDue)
					DestroyNow(pObject, false);
			}
		}

		internal static void DestroyNow(Object pObject, bool bAllowAssets)
		{
			if (!Object.IsAlive(pObject))
				return;
			GameObject pGameObject = pObject as GameObject;
			Component pComponent = pObject as Component;
			GameObject pOwner = (object)pGameObject != null ? pGameObject : ((object)pComponent != null ? pComponent.m_pGameObject : null);
			if ((object)pOwner != null && pOwner.Root().m_bAsset && !bAllowAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}

			if ((object)pGameObject != null)
				DestroyGameObject(pGameObject);
			else if (pComponent is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if ((object)pComponent != null)
				DestroyComponent(pComponent);
			else
				pObject.m_bDestroyed = true;
		}

		private static void DestroyGameObject(GameObject pRoot)
		{
			Transform pParent = pRoot.m_pTransform.m_pParent;
			if (pParent != null)
			{
				GameObject pOldRoot = pRoot.Root();
				pParent.m_lChildren.Remove(pRoot.m_pTransform);
				pRoot.m_pTransform.m_pParent = null;
				pRoot.m_pScene = pOldRoot.m_pScene;
				pRoot.m_bAsset = pOldRoot.m_bAsset;
			}

			List<GameObject> lTree = new List<GameObject>();
			CollectTree(pRoot, lTree);
			foreach (GameObject pObject in lTree)
			{
				foreach (Component pComponent in pObject.m_lComponents.ToArray())
				{
					if (pComponent.m_bOn)
					{
						pComponent.m_bOn = false;
						Messages.Call(pComponent, "OnDisable");
					}
				}
			}
			// Every OnDestroy of the tree runs before any of its components is gone, so that one can
			// still find its siblings, as in Unity.
			foreach (GameObject pObject in lTree)
			{
				foreach (Component pComponent in pObject.m_lComponents.ToArray())
				{
					if (pComponent.m_bAwoken && !pComponent.m_bDestroyed)
					{
						pComponent.m_bAwoken = false;
						Messages.Call(pComponent, "OnDestroy");
					}
				}
			}
			foreach (GameObject pObject in lTree)
			{
				foreach (Component pComponent in pObject.m_lComponents.ToArray())
					EndComponent(pComponent);
				pObject.m_bDestroyed = true;
				s_lGameObjects.Remove(pObject);
			}
		}

		private static void DestroyComponent(Component pComponent)
		{
			if (pComponent.m_bOn)
			{
				pComponent.m_bOn = false;
				Messages.Call(pComponent, "OnDisable");
			}
			EndComponent(pComponent);
			if (pComponent.m_pGameObject != null)
				pComponent.m_pGameObject.m_lComponents.Remove(pComponent);
		}

		private static void EndComponent(Component pComponent)
		{
			if (pComponent.m_bDestroyed)
				return;
			if (pComponent is MonoBehaviour)
			{
				CoroutineScheduler.StopAll((MonoBehaviour)pComponent);
				CancelInvoke((MonoBehaviour)pComponent);
			}
			if (pComponent.m_bAwoken)
				Messages.Call(pComponent, "OnDestroy");
			pComponent.m_bDestroyed = true;
			s_lComponents.Remove(pComponent);
		}

		private static void CollectTree(GameObject pObject, List<GameObject> lTree)
		{
			lTree.Add(pObject);
			foreach (Transform pChild in pObject.m_pTransform.m_lChildren)
				CollectTree(pChild.m_pGameObject, lTree);
		}

		// Destroys every root of a scene at once (a scene unloaded or replaced).
		internal static void DestroyScene(SceneData pScene)
		{
			foreach (GameObject pObject in s_lGameObjects.ToArray())
			{
				if (!pObject.m_bDestroyed && pObject.m_pTransform.m_pParent == null && pObject.m_pScene == pScene && !pObject.m_bAsset)
					DestroyGameObject(pObject);
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour pOwner, string sMethod, float fTime)
		{
			if (!Object.IsAlive(pOwner))
				return;
			s_lInvokes.Add(new InvokeTimer { m_pOwner = pOwner, m_sMethod = sMethod, m_dDue = Time.s_dTime + fTime });
		}

		internal static void CancelInvoke(MonoBehaviour pOwner)
		{
			s_lInvokes.RemoveAll(t => t.m_pOwner == (object)pOwner);
		}

		private static void RunInvokes()
		{
			foreach (InvokeTimer pTimer in s_lInvokes.ToArray())
			{
				if (!s_lInvokes.Contains(pTimer) || pTimer.m_dDue > Time.s_dTime)
					continue;
				s_lInvokes.Remove(pTimer);
				MonoBehaviour pOwner = pTimer.m_pOwner;
				if (pOwner.m_bDestroyed)
					continue;
				System.Reflection.MethodInfo pMethod = Messages.Find(pOwner.GetType(), pTimer.m_sMethod, null, false);
				if (pMethod == null || pMethod.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + pOwner.GetType().Name + "." + pTimer.m_sMethod + " couldn't be called.");
					continue;
				}
				Messages.Call(pOwner, pTimer.m_sMethod);
			}
		}

		#endregion

		#region Frame

		internal static void RunFrame(float fStep)
		{
			if (s_bInFrame)
				throw new InvalidOperationException("EngineHost.RunFrame was called from inside a frame.");
			// Time.time and Time.deltaTime grow by the full step times timeScale, with no cap,
			// unlike Unity, which never lets deltaTime exceed maximumDeltaTime; after a long step
			// the time here runs ahead, and only the fixed steps below are held to
			// maximumDeltaTime.
			if (Time.s_iFrameCount > 0)
			{
				Time.s_dUnscaledTime += fStep;
				Time.s_dTime += fStep * Time.timeScale;
			}
			Time.s_iFrameCount++;
			Time.s_fDeltaTime = fStep * Time.timeScale;
			Time.s_fUnscaledDeltaTime = fStep;
			s_bInFrame = true;
			try
			{
				Input.BeginFrame();
				SceneManager.ProcessPendingLoads();

				// The fixed steps that fit into the time passed (at most maximumDeltaTime worth of them).
				if (Time.s_dTime - s_dNextFixedTime > Time.maximumDeltaTime)
					s_dNextFixedTime = Time.s_dTime - Time.maximumDeltaTime;
				while (s_dNextFixedTime <= Time.s_dTime)
				{
					Time.s_dFixedTime = s_dNextFixedTime;
					s_dNextFixedTime += Time.fixedDeltaTime;
					Time.s_bInFixedStep = true;
					try
					{
						RunStarts();
						CallOnAll("FixedUpdate");
						Physics.Simulate(Time.fixedDeltaTime);
						CoroutineScheduler.Tick(CoroutineScheduler.Pass.FixedUpdate);
					}
					finally
					{
						Time.s_bInFixedStep = false;
					}
					ProcessDestroys();
				}

				RunStarts();
				CallOnAll("Update");
				RunInvokes();
				CoroutineScheduler.Tick(CoroutineScheduler.Pass.Update);
				ProcessDestroys();
				// Start comes before any of the update methods: what an Update made gets it before LateUpdate.
				RunStarts();
				CallOnAll("LateUpdate");
				ProcessDestroys();
				CoroutineScheduler.Tick(CoroutineScheduler.Pass.EndOfFrame);
				ProcessDestroys();
			}
			finally
			{
				s_bInFrame = false;
			}
			if (EngineHost.IsQuitting)
				SendQuit();
		}

		// Application.Quit takes effect at the end of the frame (at once outside a frame).
		internal static void RequestQuit()
		{
			if (!s_bInFrame)
				SendQuit();
		}

		private static void SendQuit()
		{
			if (s_bQuitSent)
				return;
			s_bQuitSent = true;
			SendToAll("OnApplicationQuit", null, false);
		}

		#endregion
	}
}
