/*
 * Front for analytics backends registered through AddAnalyticSystem. It takes events and purchases
 * and has Enabled and DebugEnabled switches.
 */
using System.Collections.Generic;
namespace Solmevio.Analytics
{
	public interface IRenrenorAnalyticsManager
	{
		bool DebugEnabled
		{
			get;
			set;
		}
		bool Enabled
		{
			get;
			set;
		}
		void AddAnalyticSystem(IRenrenorAnalyticImplementation pImplem);
		void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams);
		void RegisterEvent(Dictionary<string, object> pParams);
		/// <summary>
		/// sReceipt and sSignature are optional here and default to null, while the backend's
		/// RegisterPurchase requires all seven arguments.
		/// </summary>
		void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt = null, string sSignature = null);
	}
}
