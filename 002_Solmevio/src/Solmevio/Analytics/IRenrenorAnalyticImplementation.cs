/*
 * One analytics backend. It reports whether it is initialized and enabled and which event types it
 * supports, and accepts events as string-keyed parameter maps, with or without a type, plus
 * purchases.
 */
using System.Collections.Generic;
namespace Solmevio.Analytics
{
	public interface IRenrenorAnalyticImplementation
	{
		bool IsInitialized();
		bool IsEnabled();
		void RegisterEvent(Dictionary<string, object> pParams);
		void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams);
		RenrenorAnalyticsEventType[] GetSupportedTypes();
		void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt, string sSignature);
	}
}
