using System;
using System.Collections.Generic;
using System.Globalization;
using Solmevio.JSON;
using UnityEngine;

/// <summary>
/// The device's push notifications. Remote ones need a push service and its token, which a desktop player
/// does not have, so the registration is answered with an error. Local messages are the device's scheduled
/// notifications: kept in PlayerPrefs (one per id, a new one replacing the old; those whose time has passed
/// were shown and are dropped) and logged.
/// </summary>
public class PNManager : MonoBehaviour
{
	public delegate void OnFinishCallback(bool bHasError, string sError);

	private const string DEBUG_TITLE = "[PNManager]: ";
	private const string SCHEDULED_KEY = "PNManager.Scheduled";

	public static void RegisterForRemoteNotifications(int iSubGameId, string sPlayerId, string sLanguage, string sAddress, string sSenderId, OnFinishCallback pOnFinish)
	{
		string sError;
		if (string.IsNullOrEmpty(sAddress))
		{
			sError = "No push notification address is set.";
		}
		else
		{
			sError = "Remote notifications are not available on " + Application.platform + ".";
		}

		Debug.Log(DEBUG_TITLE + "Remote registration of player " + sPlayerId + " (game " + iSubGameId + ", " + sLanguage + ") at '" + sAddress + "': " + sError);
		if (pOnFinish != null)
		{
			pOnFinish(true, sError);
		}
	}

	public static void SchedulePN(string sId, long lSeconds, string sTitle, string sMessage)
	{
		DateTime pNow = DateTime.UtcNow;
		List<object> lKept = new List<object>();
		List<object> lScheduled = MiniJSON.Deserialize(PlayerPrefs.GetString(SCHEDULED_KEY, "[]")) as List<object>;
		if (lScheduled != null)
		{
			foreach (object pEntry in lScheduled)
			{
				Dictionary<string, object> dEntry = pEntry as Dictionary<string, object>;
				DateTime pTime;
				if (dEntry != null && !sId.Equals(dEntry["id"]) && DateTime.TryParse(dEntry["time"] as string, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out pTime) && pTime > pNow)
				{
					lKept.Add(dEntry);
				}
			}
		}

		DateTime pFireTime = pNow.AddSeconds(lSeconds);
		Dictionary<string, object> dNew = new Dictionary<string, object>();
		dNew["id"] = sId;
		dNew["time"] = pFireTime.ToString("o", CultureInfo.InvariantCulture);
		dNew["title"] = sTitle;
		dNew["message"] = sMessage;
		lKept.Add(dNew);

		PlayerPrefs.SetString(SCHEDULED_KEY, MiniJSON.Serialize(lKept));
		PlayerPrefs.Save();
		Debug.Log(DEBUG_TITLE + "Local notification " + sId + " at " + pFireTime.ToString("u", CultureInfo.InvariantCulture) + ": " + sTitle + " - " + sMessage);
	}
}
