// Stand-in for the Unity service: UnityEngine.Advertisements.Advertisement (Unity Ads, enabled in the
// project's services, so it is initialised from the start). An ad is ready for every placement while none
// is showing. Show "plays" it for 3 seconds of real time (Time.unscaledTime) without drawing anything and
// then reports ShowResult.Finished; showing while an ad shows reports Failed at once.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private const float AD_SECONDS = 3f;

		private static bool s_bTicking;
		private static ShowOptions s_pShowing;
		private static float s_fEndTime;

		// Placements shown so far, in order.
		public static readonly List<string> ShownPlacements = new List<string>();

		public static bool isInitialized
		{
			get { return true; }
		}

		public static bool isShowing
		{
			get { return s_pShowing != null; }
		}

		public static bool IsReady(string placementId)
		{
			return !isShowing;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowOptions pOptions = showOptions ?? new ShowOptions();
			if (isShowing)
			{
				Report(pOptions, ShowResult.Failed);
				return;
			}

			if (!s_bTicking)
				EngineServiceRunner.Tick += Tick;
			s_bTicking = true;
			EngineServiceRunner.Ensure();

			ShownPlacements.Add(placementId);
			s_pShowing = pOptions;
			s_fEndTime = Time.unscaledTime + AD_SECONDS;
		}

		internal static void Reset()
		{
			s_pShowing = null;
			ShownPlacements.Clear();
		}

		private static void Tick()
		{
			if (s_pShowing == null || Time.unscaledTime < s_fEndTime)
				return;

			ShowOptions pOptions = s_pShowing;
			s_pShowing = null;
			Report(pOptions, ShowResult.Finished);
		}

		private static void Report(ShowOptions pOptions, ShowResult eResult)
		{
			if (pOptions.resultCallback != null)
				pOptions.resultCallback(eResult);
		}
	}
}
