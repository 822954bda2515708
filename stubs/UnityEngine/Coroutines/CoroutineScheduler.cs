// Stand-in for the Unity engine: internal, runs coroutines as the player loop does. A coroutine runs to its
// first yield when started; then it resumes in the pass that its wait belongs to: after Update (null, next
// frame; WaitForSeconds in scaled time; AsyncOperation/WWW-like isDone; a nested Coroutine when it ends),
// after each physics step (WaitForFixedUpdate) or at the end of the frame (WaitForEndOfFrame). A yielded
// IEnumerator (CustomYieldInstruction included) runs nested, its own yields standing for the coroutine's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class CoroutineScheduler
	{
		internal enum Pass
		{
			Update,
			FixedUpdate,
			EndOfFrame
		}

		private const int MAX_STEPS_WITHOUT_WAIT = 100000;

		internal static readonly List<Coroutine> s_lRunning = new List<Coroutine>();
		// Every yield gets a stamp; a pass resumes only what yielded before the pass began.
		private static long s_lStamp;

		internal static void Clear()
		{
			foreach (Coroutine pCoroutine in s_lRunning)
				pCoroutine.m_bDone = true;
			s_lRunning.Clear();
		}

		internal static Coroutine Start(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			Coroutine pCoroutine = new Coroutine();
			pCoroutine.m_pOwner = pOwner;
			pCoroutine.m_pRoutine = pRoutine;
			pCoroutine.m_lStack.Add(pRoutine);
			s_lRunning.Add(pCoroutine);
			Step(pCoroutine);
			return pCoroutine;
		}

		internal static void Stop(MonoBehaviour pOwner, Coroutine pCoroutine, IEnumerator pRoutine)
		{
			foreach (Coroutine pRunning in s_lRunning.ToArray())
			{
				if (pRunning.m_pOwner != (object)pOwner || pRunning.m_bDone)
					continue;
				if (pRunning == pCoroutine || (pRoutine != null && pRunning.m_pRoutine == pRoutine))
					Finish(pRunning);
			}
		}

		internal static void StopAll(MonoBehaviour pOwner)
		{
			foreach (Coroutine pRunning in s_lRunning.ToArray())
			{
				if (pRunning.m_pOwner == (object)pOwner && !pRunning.m_bDone)
					Finish(pRunning);
			}
		}

		internal static void Tick(Pass ePass)
		{
			long lPassStamp = s_lStamp;
			foreach (Coroutine pCoroutine in s_lRunning.ToArray())
			{
				if (pCoroutine.m_bDone)
					continue;
				MonoBehaviour pOwner = pCoroutine.m_pOwner;
				if (pOwner.m_bDestroyed || pOwner.m_pGameObject == null || !pOwner.m_pGameObject.activeInHierarchy)
				{
					Finish(pCoroutine);
					continue;
				}
				if (pCoroutine.m_lWaitStamp <= lPassStamp && IsReady(pCoroutine, ePass))
					Step(pCoroutine);
			}
			s_lRunning.RemoveAll(c => c.m_bDone);
		}

		private static bool IsReady(Coroutine pCoroutine, Pass ePass)
		{
			object pWait = pCoroutine.m_pWait;
			if (pWait is WaitForFixedUpdate)
				return ePass == Pass.FixedUpdate;
			if (pWait is WaitForEndOfFrame)
				return ePass == Pass.EndOfFrame;
			if (ePass != Pass.Update)
				return false;
			if (pWait is Coroutine)
				return ((Coroutine)pWait).m_bDone;
			if (pWait is AsyncOperation)
				return ((AsyncOperation)pWait).isDone;
			bool bNextFrame = Time.s_iFrameCount > pCoroutine.m_iWaitFrame;
			if (pWait is WaitForSeconds)
				return bNextFrame && Time.s_dTime >= pCoroutine.m_dWaitUntil;
			if (pWait != null)
			{
				// Other engine waits (a WWW download...) are done when their isDone says so.
				PropertyInfo pIsDone = pWait.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (pIsDone != null && pIsDone.PropertyType == typeof(bool))
					return (bool)pIsDone.GetValue(pWait);
			}
			return bNextFrame;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		private static void Step(Coroutine pCoroutine)
		{
			for (int iSteps = 0; !pCoroutine.m_bDone; iSteps++)
			{
				IEnumerator pTop = pCoroutine.m_lStack[pCoroutine.m_lStack.Count - 1];
				bool bMoved;
				try
				{
					bMoved = pTop.MoveNext();
				}
				catch (Exception pException)
				{
					Debug.LogException(pException, pCoroutine.m_pOwner);
					Finish(pCoroutine);
					return;
				}
				if (pCoroutine.m_bDone)
					return;
				if (!bMoved)
				{
					pCoroutine.m_lStack.RemoveAt(pCoroutine.m_lStack.Count - 1);
					if (pCoroutine.m_lStack.Count == 0)
					{
						Finish(pCoroutine);
						return;
					}
					continue;
				}

				object pYield = pTop.Current;
				if (iSteps >= MAX_STEPS_WITHOUT_WAIT)
					pYield = null;
				if (pYield is IEnumerator)
				{
					pCoroutine.m_lStack.Add((IEnumerator)pYield);
					continue;
				}
				if (pYield is Coroutine && ((Coroutine)pYield).m_bDone)
					continue;

				pCoroutine.m_pWait = pYield;
				pCoroutine.m_iWaitFrame = Time.s_iFrameCount;
				pCoroutine.m_lWaitStamp = ++s_lStamp;
				if (pYield is WaitForSeconds)
					pCoroutine.m_dWaitUntil = Time.s_dTime + ((WaitForSeconds)pYield).m_Seconds;
				return;
			}
		}

		// Ends the coroutine; coroutines waiting on it resume at once.
		private static void Finish(Coroutine pCoroutine)
		{
			if (pCoroutine.m_bDone)
				return;
			pCoroutine.m_bDone = true;
			pCoroutine.m_lStack.Clear();
			foreach (Coroutine pWaiting in s_lRunning.ToArray())
			{
				if (!pWaiting.m_bDone && pWaiting.m_pWait == pCoroutine && Object.IsAlive(pWaiting.m_pOwner) && pWaiting.m_pOwner.m_pGameObject.activeInHierarchy)
				{
					pWaiting.m_pWait = null;
					Step(pWaiting);
				}
			}
		}
	}
}
