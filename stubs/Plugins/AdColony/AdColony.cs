// Stand-in for the AdColony SDK for Unity: the global AdColony component and its static calls. After
// Configure, every configured zone has a video ready (and a V4VC video, whose reward is set on the service's
// dashboard, which the stand-in does not have: it reports no name and 0) while no ad plays. Showing one
// "plays" it for a few seconds of real time (Time.unscaledTime) without drawing anything, then calls
// OnVideoFinished(true), or for V4VC OnV4VCResult(true, ...) and then OnVideoFinished(true), as the SDK does.
// An empty zone id means the first configured zone.
using System.Collections.Generic;
using PluginStandIns;
using UnityEngine;

public class AdColony : MonoBehaviour
{
	public delegate void VideoFinishedDelegate(bool ad_shown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	private const float PLAY_SECONDS = 3f;

	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	private static readonly List<string> s_lZones = new List<string>();
	private static bool s_bPlaying;

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		s_lZones.Clear();
		if (zone_ids != null)
			s_lZones.AddRange(zone_ids);
		Debug.Log("AdColony: configured app " + app_id + " (" + app_version + ") with " + s_lZones.Count + " zone(s)");
	}

	public static bool IsVideoAvailable(string zone_id = "")
	{
		return !s_bPlaying && Zone(zone_id) != null;
	}

	public static bool IsV4VCAvailable(string zone_id = "")
	{
		return IsVideoAvailable(zone_id);
	}

	public static bool ShowVideoAd(string zone_id = "")
	{
		return Play(zone_id, false);
	}

	public static bool ShowV4VC(bool setConfirmationDialog = false, string zoneId = "")
	{
		return Play(zoneId, true);
	}

	internal static void Reset()
	{
		OnVideoFinished = null;
		OnV4VCResult = null;
		s_lZones.Clear();
		s_bPlaying = false;
	}

	private static string Zone(string sZoneId)
	{
		if (string.IsNullOrEmpty(sZoneId))
			return s_lZones.Count > 0 ? s_lZones[0] : null;
		return s_lZones.Contains(sZoneId) ? sZoneId : null;
	}

	private static bool Play(string sZoneId, bool bV4VC)
	{
		string sZone = Zone(sZoneId);
		if (s_bPlaying || sZone == null)
			return false;

		s_bPlaying = true;
		Debug.Log("AdColony: " + (bV4VC ? "V4VC " : string.Empty) + "video playing in zone " + sZone);
		PluginCallbackRunner.After(PLAY_SECONDS, () =>
		{
			s_bPlaying = false;
			if (bV4VC && OnV4VCResult != null)
				OnV4VCResult(true, string.Empty, 0);
			if (OnVideoFinished != null)
				OnVideoFinished(true);
		});
		return true;
	}
}
