// Stand-in for the Unity engine: the engine's own per-frame work for services that have no object in a
// scene (Unity Ads playback, Animator state-machine scripts). A hidden object, kept across scene loads and
// made on first need, raises Tick in its Update once per frame.
using System;

namespace UnityEngine
{
	internal sealed class EngineServiceRunner : MonoBehaviour
	{
		private static EngineServiceRunner s_pInstance;

		internal static event Action Tick;

		internal static void Ensure()
		{
			if (s_pInstance == null)
			{
				GameObject pObject = new GameObject("EngineServiceRunner");
				DontDestroyOnLoad(pObject);
				s_pInstance = pObject.AddComponent<EngineServiceRunner>();
			}
		}

		// Back to a blank state for every engine service (EngineHost.Reset calls this).
		internal static void ResetServices()
		{
			Input.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Animator.Reset();
			Social.Reset();
			Advertisements.Advertisement.Reset();
			Analytics.Analytics.SentEvents.Clear();
			Purchasing.UnityPurchasing.TakePaidReceipt();
		}

		private void Update()
		{
			Action pTick = Tick;
			if (pTick != null)
				pTick();
		}
	}
}
