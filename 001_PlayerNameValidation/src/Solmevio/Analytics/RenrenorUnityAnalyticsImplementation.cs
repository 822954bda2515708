/*
 * Sends DESIGN and ERROR events and purchases to Unity Analytics. It reports itself as always
 * initialized and enabled. It turns the dictionary's "name" entry into the custom event name and
 * sends the remaining entries as that event's parameters.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace Solmevio.Analytics
{
    public class RenrenorUnityAnalyticsImplementation : IRenrenorAnalyticImplementation
    {
        public RenrenorUnityAnalyticsImplementation()
        {
        }

        public bool IsEnabled()
        {
            return true;
        }

        public bool IsInitialized()
        {
            return true;
        }

        public RenrenorAnalyticsEventType[] GetSupportedTypes()
        {
            return new RenrenorAnalyticsEventType[] { RenrenorAnalyticsEventType.DESIGN,
                                                 RenrenorAnalyticsEventType.ERROR };
        }

        public void RegisterEvent(System.Collections.Generic.Dictionary<string, object> pParams)
        {
            RegisterEvent(RenrenorAnalyticsEventType.DESIGN, pParams);
        }

        public void RegisterEvent(RenrenorAnalyticsEventType eType, System.Collections.Generic.Dictionary<string, object> pParams)
        {
            // The event is named from the type and the name entry, so type DESIGN with name
            // "levelUp" gives "DESIGN-levelUp".
            if(pParams.ContainsKey("name"))
            {
                string sEventName = pParams["name"].ToString();
                // The name entry is removed from the caller's own dictionary, so after this call
                // the passed dictionary no longer holds "name".
                pParams.Remove("name");
                UnityEngine.Analytics.Analytics.CustomEvent(eType.ToString() + "-" + sEventName, pParams);
            } else
            {
                LogWarning("Params do not match");
            }
        }

        public void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt, string sSignature)
        {
            // Only item id, amount, currency, receipt and signature reach Unity Analytics; item
            // type and cart type are not sent.
            UnityEngine.Analytics.Analytics.Transaction(sItemId, iAmount, sCurrency, sReceipt, sSignature);
        }

        #region Log_Functions
        private static void Log(string msg)
        {
        }
        private static void LogWarning(string msg)
        {
            msg = "[RenrenorUnityAnalyticsImplementation]" + msg;
            Debug.LogWarning(msg);
        }
        private static void LogError(string msg)
        {
            msg = "[RenrenorUnityAnalyticsImplementation]" + msg;
            Debug.LogError(msg);
        }
        #endregion
    }
}
