// Stand-in for the Unity service: UnityEngine.Analytics.Analytics. Nothing is sent anywhere: accepted
// events are kept, one readable line each, in SentEvents so a run can show them. Unity's checks apply:
// an event needs a name and at most 10 parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		private const int MAX_PARAMETERS = 10;

		public static readonly List<string> SentEvents = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName))
				return AnalyticsResult.InvalidData;
			if (eventData != null && eventData.Count > MAX_PARAMETERS)
				return AnalyticsResult.TooManyItems;

			StringBuilder pLine = new StringBuilder("CustomEvent ").Append(customEventName);
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pEntry in eventData)
					pLine.Append(' ').Append(pEntry.Key).Append('=').Append(System.Convert.ToString(pEntry.Value, CultureInfo.InvariantCulture));
			}
			SentEvents.Add(pLine.ToString());
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			if (string.IsNullOrEmpty(productId) || string.IsNullOrEmpty(currency))
				return AnalyticsResult.InvalidData;

			SentEvents.Add("Transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency
				+ (string.IsNullOrEmpty(receiptPurchaseData) ? string.Empty : " with receipt"));
			return AnalyticsResult.Ok;
		}
	}
}
