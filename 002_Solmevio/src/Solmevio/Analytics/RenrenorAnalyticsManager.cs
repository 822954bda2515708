/*
 * Fans analytics calls out to a list of registered implementations that holds each one at most
 * once. Each public call returns at once when the manager is disabled, and skips implementations
 * whose IsEnabled is false. Typed events reach only the implementations whose GetSupportedTypes
 * contains the type. Untyped events and purchases go to every enabled implementation.
 * EventToString flattens an event's values into one line for debug output.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Solmevio.XML;
using Solmevio.Analytics;
using Solmevio.Patterns;
using Solmevio.Web;
using Solmevio.SPOT;
using Solmevio.SPOT.Server;
using Solmevio.Authentication;
using Solmevio.Localization;
using Solmevio.Utils.Extensions;

namespace Solmevio.Analytics
{
	public class RenrenorAnalyticsManager : IRenrenorAnalyticsManager
	{
		protected List<IRenrenorAnalyticImplementation> m_lAnalytics;
		private bool m_bEnabled;
		private bool m_bDebugEnabled;

		public RenrenorAnalyticsManager()
		{
			// Starts with no implementations and both flags on, so nothing is forwarded until
			// AddAnalyticSystem is called.
			m_lAnalytics = new List<IRenrenorAnalyticImplementation>();

			Enabled = true;
			DebugEnabled = true;
		}


		public bool DebugEnabled
		{
			get 
			{
				return m_bDebugEnabled;
			}
			
			set 
			{
				m_bDebugEnabled = value;
			}
		}

		public bool Enabled
		{
			get 
			{
				return m_bEnabled;
			}
			
			set 
			{
				m_bEnabled = value;
			}
		}


		public void AddAnalyticSystem (IRenrenorAnalyticImplementation pImplem)
		{
			// Contains uses the implementation's equality, so adding the same instance twice keeps
			// a single entry.
			if (!m_lAnalytics.Contains(pImplem))
			{
				m_lAnalytics.Add(pImplem);
			}
		}

		public void RegisterEvent(Dictionary<string, object> pParams)
		{
			if (!m_bEnabled)
				return;
			
			if (DebugEnabled)
				Log("RegisterEvent: " + EventToString(RenrenorAnalyticsEventType.None, pParams));
			
			foreach (IRenrenorAnalyticImplementation pAnalytic in m_lAnalytics)
			{
				if (!pAnalytic.IsEnabled())
					continue;
				
				pAnalytic.RegisterEvent(pParams);
			}
		}
		
		public void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object>  pParams)
		{
			if (!m_bEnabled)
				return;
			
			// With DebugEnabled on, pParams must not be null, since its Count is read here.
			if (DebugEnabled)
				Log("RegisterEvent[" + pParams.Count + "]: " + EventToString(eType, pParams));
			
			foreach (IRenrenorAnalyticImplementation pAnalytic in m_lAnalytics)
			{
				if (!pAnalytic.IsEnabled())
					continue;
				
				// Builds a fresh list from GetSupportedTypes for every event and every
				// implementation. An unsupported type is only passed to Log, not sent.
				List<RenrenorAnalyticsEventType> lAnalyticsEventList = new List<RenrenorAnalyticsEventType>(pAnalytic.GetSupportedTypes());
				
				if (lAnalyticsEventList.Contains(eType))
				{
					pAnalytic.RegisterEvent(eType, pParams);
					continue;
				}
				
				Log(("Type {0} not supported by implementation: {1}".FormatString(eType.ToString(), pAnalytic.GetType().Name)));
			}
		}
		
		public void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt = null, string sSignature = null)
		{
			if (!m_bEnabled)
				return;
			
			if (DebugEnabled)
				Log("RegisterPurchase: " + "sCurrency["+sCurrency+"] iAmount["+iAmount+"] sItemType["+sItemType+"] sItemId["+sItemId+"] sCartType["+sCartType+"]");
			
			foreach (IRenrenorAnalyticImplementation pAnalytic in m_lAnalytics)
			{
				if (!pAnalytic.IsEnabled())
					continue;
				
				// The receipt and signature default to null and are passed on unchanged to each
				// implementation.
				pAnalytic.RegisterPurchase(sCurrency, iAmount, sItemType, sItemId, sCartType, sReceipt, sSignature);
			}
		}

		

		public string EventToString(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams)
		{
			string sResult = eType.ToString();

			// Prints only the values, never the keys. A Hashtable value is expanded into one
			// "[key] = value" entry per pair, and any other value uses ToString, so a null value
			// throws. Example: None with {"a": 5, "b": Hashtable holding x→1}, enumerated in that
			// order, gives "None, 5, [x] = 1".
			foreach (object pObj in pParams.Values)
			{
				if (pObj is Hashtable)
				{
					Hashtable pParamMap = (Hashtable) pObj;

					foreach (DictionaryEntry pKeyPair in pParamMap)
					{
						sResult += ", [" + pKeyPair.Key + "] = " + pKeyPair.Value;
					}
				}
				else
				{
					sResult += ", " + pObj.ToString();
				}
			}

			return sResult;
		}
		
		static private void Log(String msg)
		{
		}
		
		static private void LogWarning(String msg)
		{
			Debug.LogWarning("[RenrenorAnalyticsManager]" + msg);
		}
		
		static private void LogError(String msg)
		{
			Debug.LogError("[RenrenorAnalyticsManager]" + msg);
		}
	}
}
