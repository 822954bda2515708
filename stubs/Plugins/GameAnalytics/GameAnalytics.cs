// Stand-in for the GameAnalytics SDK for Unity: GameAnalyticsSDK.GameAnalytics, the component whose Awake
// starts the SDK, and the static event calls. Nothing is sent anywhere: an event that passes the SDK's
// checks is kept, one readable line each, in SentEvents so a run can show them; one that fails them, or that
// comes while no GameAnalytics component has started the SDK, is dropped with a warning, as the SDK does.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using GameAnalyticsSDK.Setup;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GameAnalytics : MonoBehaviour
	{
		private const int MAX_ID_LENGTH = 64;
		private const int MAX_MESSAGE_LENGTH = 8192;
		private static readonly Regex s_pEventId = new Regex(@"^[A-Za-z0-9\s\-_\.\(\)\!\?]{1,64}(:[A-Za-z0-9\s\-_\.\(\)\!\?]{1,64}){0,4}$");
		private static readonly Regex s_pCurrency = new Regex("^[A-Z]{3}$");

		private static GameAnalytics s_pInstance;
		private static Settings s_pSettings;

		public static readonly List<string> SentEvents = new List<string>();

		public static Settings SettingsGA
		{
			get
			{
				// The settings are made on first use with new and kept until Reset, where the SDK
				// loads them from its settings asset in the project.
				if (s_pSettings == null)
					s_pSettings = new Settings();
				return s_pSettings;
			}
		}

		internal static void Reset()
		{
			s_pInstance = null;
			s_pSettings = null;
			SentEvents.Clear();
		}

		private void Awake()
		{
			// A second GameAnalytics component is only ignored here, while the SDK's Awake
			// destroys such a duplicate and keeps the first object across scenes with
			// DontDestroyOnLoad.
			if (s_pInstance == null)
				s_pInstance = this;
		}

		public static void NewDesignEvent(string eventName)
		{
			if (Check(IsEventId(eventName), "design event id " + eventName))
				Send("Design " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			if (Check(IsEventId(eventName), "design event id " + eventName))
				Send("Design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			if (CheckBusiness(currency, amount, itemType, itemId, cartType))
				Send("Business " + currency + " " + amount + " " + itemType + ":" + itemId + " cart " + cartType);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			if (CheckBusiness(currency, amount, itemType, itemId, cartType))
				Send("Business " + currency + " " + amount + " " + itemType + ":" + itemId + " cart " + cartType + (string.IsNullOrEmpty(receipt) ? string.Empty : " with Google Play receipt"));
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			if (Check(severity != GAErrorSeverity.Undefined, "error severity") && Check(message == null || message.Length <= MAX_MESSAGE_LENGTH, "error message length"))
				Send("Error " + severity + " " + message);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Progression(progressionStatus, new[] { progression01 }, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			Progression(progressionStatus, new[] { progression01 }, score);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Progression(progressionStatus, new[] { progression01, progression02 }, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Progression(progressionStatus, new[] { progression01, progression02 }, score);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			Progression(progressionStatus, new[] { progression01, progression02, progression03 }, null);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			Progression(progressionStatus, new[] { progression01, progression02, progression03 }, score);
		}

		// The currency and the item type must be among SettingsGA's.
		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			if (Check(flowType != GAResourceFlowType.Undefined, "resource flow type")
				&& Check(currency != null && SettingsGA.ResourceCurrencies.Contains(currency), "resource currency " + currency + " (not in the settings)")
				&& Check(itemType != null && SettingsGA.ResourceItemTypes.Contains(itemType), "resource item type " + itemType + " (not in the settings)")
				&& Check(amount > 0f, "resource amount " + amount)
				&& Check(IsId(itemId), "resource item id " + itemId))
			{
				Send("Resource " + flowType + ":" + currency + ":" + itemType + ":" + itemId + " " + amount.ToString(CultureInfo.InvariantCulture));
			}
		}

		private static void Progression(GAProgressionStatus eStatus, string[] vLevels, int? iScore)
		{
			if (!Check(eStatus != GAProgressionStatus.Undefined, "progression status"))
				return;
			foreach (string sLevel in vLevels)
				if (!Check(IsId(sLevel), "progression " + sLevel))
					return;
			Send("Progression " + eStatus + ":" + string.Join(":", vLevels) + (iScore.HasValue ? " " + iScore.Value : string.Empty));
		}

		private static bool CheckBusiness(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType)
		{
			return Check(sCurrency != null && s_pCurrency.IsMatch(sCurrency), "business currency " + sCurrency + " (ISO 4217)")
				&& Check(iAmount >= 0, "business amount " + iAmount)
				&& Check(IsId(sItemType), "business item type " + sItemType)
				&& Check(IsId(sItemId), "business item id " + sItemId)
				&& Check(sCartType == null || sCartType.Length <= MAX_ID_LENGTH, "business cart type " + sCartType);
		}

		private static bool IsEventId(string sId)
		{
			return sId != null && s_pEventId.IsMatch(sId);
		}

		private static bool IsId(string sId)
		{
			return !string.IsNullOrEmpty(sId) && sId.Length <= MAX_ID_LENGTH;
		}

		private static bool Check(bool bValid, string sWhat)
		{
			if (!bValid)
				Debug.LogWarning("GameAnalytics: validation fail - " + sWhat + "; the event is dropped");
			return bValid;
		}

		private static void Send(string sLine)
		{
			if (s_pInstance == null)
			{
				Debug.LogWarning("GameAnalytics: not initialized (no GameAnalytics component started it); dropped: " + sLine);
				return;
			}
			SentEvents.Add(sLine);
		}
	}
}
