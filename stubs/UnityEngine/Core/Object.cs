// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed object
// compares equal to null ("fake null": ==, !=, implicit bool and Equals(null)); Destroy takes effect at the
// end of the frame; Instantiate copies a GameObject hierarchy with its components' serialized fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_iNextInstanceID;

		internal int m_iInstanceID;
		internal bool m_bDestroyed;
		private string m_sName;

		public Object()
		{
			// Instance IDs here count up from 1 for every object, while Unity gives objects
			// created at run time negative IDs.
			m_iInstanceID = ++s_iNextInstanceID;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_sName;
		}

		internal virtual void SetName(string sName)
		{
			m_sName = sName;
		}

		public int GetInstanceID()
		{
			return m_iInstanceID;
		}

		public override bool Equals(object other)
		{
			Object pOther = other as Object;
			if (pOther == null && other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, pOther);
		}

		public override int GetHashCode()
		{
			return m_iInstanceID;
		}

		public override string ToString()
		{
			if (m_bDestroyed)
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		private static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool bLhsNull = (object)lhs == null;
			bool bRhsNull = (object)rhs == null;
			if (bLhsNull && bRhsNull)
				return true;
			if (bRhsNull)
				return lhs.m_bDestroyed;
			if (bLhsNull)
				return rhs.m_bDestroyed;
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		internal static bool IsAlive(Object pObject)
		{
			return (object)pObject != null && !pObject.m_bDestroyed;
		}

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			EngineLoop.DestroyNow(obj, allowDestroyingAssets);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject pObject = target as GameObject;
			if ((object)pObject == null && target is Component)
				pObject = ((Component)target).gameObject;
			if (!IsAlive(pObject))
				return;
			if (pObject.m_pTransform.m_pParent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			if (!pObject.m_bAsset)
				pObject.m_pScene = SceneManagement.SceneManager.s_pDontDestroyScene;
		}

		#endregion

		#region Find

		public static Object FindObjectOfType(Type type)
		{
			Object[] aFound = FindObjectsOfType(type, true);
			return aFound.Length > 0 ? aFound[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return FindObjectsOfType(type, false);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] aFound = FindObjectsOfType(typeof(T), false);
			T[] aResult = new T[aFound.Length];
			for (int i = 0; i < aFound.Length; i++)
				aResult[i] = (T)aFound[i];
			return aResult;
		}

		// Live objects on active GameObjects in the loaded scenes (no prefabs, no inactive objects).
		private static Object[] FindObjectsOfType(Type type, bool bFirstOnly)
		{
			List<Object> lFound = new List<Object>();
			foreach (GameObject pObject in EngineLoop.s_lGameObjects.ToArray())
			{
				if (pObject.m_bDestroyed || !pObject.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(pObject))
					lFound.Add(pObject);
				foreach (Component pComponent in pObject.m_lComponents)
				{
					if (!pComponent.m_bDestroyed && type.IsInstanceOfType(pComponent))
						lFound.Add(pComponent);
				}
				if (bFirstOnly && lFound.Count > 0)
					break;
			}
			return lFound.ToArray();
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, true, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		private static Object Clone(Object pOriginal, Transform pParent, bool bWorldSpace, bool bPose, Vector3 vPosition, Quaternion qRotation)
		{
			if (!IsAlive(pOriginal))
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject pSource = pOriginal as GameObject;
			if ((object)pSource == null && pOriginal is Component)
				pSource = ((Component)pOriginal).gameObject;

			if ((object)pSource == null)
			{
				// A copy that is neither a GameObject nor a component is a shallow member copy
				// here, so it shares lists, arrays and other reference-typed fields with the
				// original; Unity copies such objects by serializing their fields, which gives the
				// copy its own collections.
				Object pCopy = (Object)pOriginal.MemberwiseClone();
				pCopy.m_iInstanceID = ++s_iNextInstanceID;
				pCopy.name = pOriginal.name + "(Clone)";
				return pCopy;
			}

			Dictionary<Object, Object> dMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> lSourceComponents = new List<Component>();
			GameObject pRoot;
			EngineLoop.BeginSuspend();
			try
			{
				pRoot = CloneTree(pSource, null, dMap, lSourceComponents);
				pRoot.name = pSource.name + "(Clone)";
				Transform pRootTransform = pRoot.m_pTransform;
				Transform pSourceTransform = pSource.m_pTransform;
				if (pParent != null)
				{
					pRootTransform.SetParent(pParent, false);
					if (bPose)
					{
						pRootTransform.position = vPosition;
						pRootTransform.rotation = qRotation;
					}
					else if (bWorldSpace)
					{
						pRootTransform.position = pSourceTransform.position;
						pRootTransform.rotation = pSourceTransform.rotation;
					}
				}
				else
				{
					pRootTransform.position = bPose ? vPosition : pSourceTransform.position;
					pRootTransform.rotation = bPose ? qRotation : pSourceTransform.rotation;
				}

				foreach (Component pComponent in lSourceComponents)
					SerializedFields.CopyComponent(pComponent, (Component)dMap[pComponent], dMap);
			}
			finally
			{
				EngineLoop.EndSuspend();
			}

			if (pOriginal is Component)
				return dMap[pOriginal];
			return pRoot;
		}

		private static GameObject CloneTree(GameObject pSource, GameObject pParentCopy, Dictionary<Object, Object> dMap, List<Component> lSourceComponents)
		{
			GameObject pCopy = new GameObject(pSource.name);
			pCopy.m_bActiveSelf = pSource.m_bActiveSelf;
			pCopy.tag = pSource.tag;
			pCopy.layer = pSource.layer;
			Transform pSourceTransform = pSource.m_pTransform;
			if (pSourceTransform is RectTransform)
				pCopy.AddComponent(typeof(RectTransform));
			Transform pCopyTransform = pCopy.m_pTransform;
			if (pParentCopy != null)
				pCopyTransform.SetParent(pParentCopy.m_pTransform, false);
			pCopyTransform.m_vLocalPosition = pSourceTransform.m_vLocalPosition;
			pCopyTransform.m_qLocalRotation = pSourceTransform.m_qLocalRotation;
			pCopyTransform.m_vLocalScale = pSourceTransform.m_vLocalScale;
			dMap[pSource] = pCopy;
			dMap[pSourceTransform] = pCopyTransform;
			if (pSourceTransform is RectTransform)
				lSourceComponents.Add(pSourceTransform);

			foreach (Component pComponent in pSource.m_lComponents.ToArray())
			{
				if (pComponent.m_bDestroyed || pComponent is Transform)
					continue;
				Component pComponentCopy = pCopy.AddComponentInternal(pComponent.GetType(), false);
				if (pComponentCopy == null)
					continue;
				if (pComponent is Behaviour)
					((Behaviour)pComponentCopy).m_bEnabled = ((Behaviour)pComponent).m_bEnabled;
				dMap[pComponent] = pComponentCopy;
				lSourceComponents.Add(pComponent);
			}

			foreach (Transform pChild in pSourceTransform.m_lChildren.ToArray())
				CloneTree(pChild.m_pGameObject, pCopy, dMap, lSourceComponents);
			return pCopy;
		}

		#endregion
	}
}
