using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Patterns;
using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Runs actions and coroutines on one persistent object, created on first use. Delays use scaled
	/// time, so a near-zero timeScale also holds back delayed actions. Managed commands are kept by
	/// id until they run or are cancelled.
	/// </summary>
	public class Scheduler : SingletonComponent<Scheduler>
	{
		protected Dictionary<string, Coroutine> m_dManagedCommands = new Dictionary<string, Coroutine>();

		#region Instance
		public static new Scheduler GetInstance()
		{
			Scheduler pScheduler = SingletonComponent<Scheduler>.GetInstance();
			if (pScheduler == null)
			{
				GameObject pObject = new GameObject("Scheduler");
				DontDestroyOnLoad(pObject);
				pScheduler = pObject.AddComponent<Scheduler>();
			}
			return pScheduler;
		}
		#endregion

		#region Execute
		/// <summary>
		/// Without a delay the action runs on the next frame; with one it runs once fDelay seconds of
		/// scaled time have passed.
		/// </summary>
		public static Coroutine Execute(Action pAction, float? fDelay = null)
		{
			if (pAction == null)
			{
				return null;
			}
			return GetInstance().StartCoroutine(RunDelayed(pAction, fDelay));
		}

		public static Coroutine Execute(IEnumerator pRoutine)
		{
			if (pRoutine == null)
			{
				return null;
			}
			return GetInstance().StartCoroutine(pRoutine);
		}

		protected static IEnumerator RunDelayed(Action pAction, float? fDelay)
		{
			if (fDelay.HasValue)
			{
				yield return new WaitForSeconds(fDelay.Value);
			}
			else
			{
				yield return null;
			}
			pAction();
		}
		#endregion

		#region Managed commands
		/// <summary>
		/// A second command under the same id replaces the pending one.
		/// </summary>
		public static void ManagedExecute(string sId, Action pAction, float fDelay)
		{
			CancelManagedCommand(sId);
			Scheduler pScheduler = GetInstance();
			pScheduler.m_dManagedCommands[sId] = pScheduler.StartCoroutine(pScheduler.RunManaged(sId, pAction, fDelay));
		}

		public static void CancelManagedCommand(string sId)
		{
			Scheduler pScheduler = SingletonComponent<Scheduler>.GetInstance();
			Coroutine pCoroutine;
			if (pScheduler != null && pScheduler.m_dManagedCommands.TryGetValue(sId, out pCoroutine))
			{
				pScheduler.m_dManagedCommands.Remove(sId);
				if (pCoroutine != null)
				{
					pScheduler.StopCoroutine(pCoroutine);
				}
			}
		}

		public static bool IsExecuting(string sId)
		{
			Scheduler pScheduler = SingletonComponent<Scheduler>.GetInstance();
			return pScheduler != null && pScheduler.m_dManagedCommands.ContainsKey(sId);
		}

		protected IEnumerator RunManaged(string sId, Action pAction, float fDelay)
		{
			yield return new WaitForSeconds(fDelay);
			m_dManagedCommands.Remove(sId);
			if (pAction != null)
			{
				pAction();
			}
		}
		#endregion

		protected void OnDestroy()
		{
			m_dManagedCommands.Clear();
		}
	}
}
