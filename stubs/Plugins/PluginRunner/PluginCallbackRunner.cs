// Stand-in helper shared by the service SDK stand-ins (Facebook, Fyber, AdColony); no SDK has this type.
// The real SDKs answer later, from their native side, on a later frame; the stand-ins queue their answers
// here. A hidden object, kept across scene loads and made on first need, runs each queued answer in its
// Update once its time on the real-time clock (Time.unscaledTime) has come, so answers also come while the
// game is paused through Time.timeScale. An answer that throws is logged, as Unity logs a throwing callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns
{
	internal sealed class PluginCallbackRunner : MonoBehaviour
	{
		private static PluginCallbackRunner s_pInstance;

		private readonly List<KeyValuePair<float, Action>> m_lCalls = new List<KeyValuePair<float, Action>>();

		internal static void After(float fSeconds, Action pAction)
		{
			if (s_pInstance == null)
			{
				GameObject pObject = new GameObject("PluginCallbackRunner");
				DontDestroyOnLoad(pObject);
				s_pInstance = pObject.AddComponent<PluginCallbackRunner>();
			}
			s_pInstance.m_lCalls.Add(new KeyValuePair<float, Action>(Time.unscaledTime + fSeconds, pAction));
		}

		internal static void Reset()
		{
			if (s_pInstance != null)
				s_pInstance.m_lCalls.Clear();
		}

		private void Update()
		{
			// The due answers are taken out first, so an answer queued by another runs on a later frame.
			float fNow = Time.unscaledTime;
			List<Action> lDue = new List<Action>();
			for (int i = 0; i < m_lCalls.Count; )
			{
				if (m_lCalls[i].Key <= fNow)
				{
					lDue.Add(m_lCalls[i].Value);
					m_lCalls.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}

			foreach (Action pAction in lDue)
			{
				try
				{
					pAction();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
