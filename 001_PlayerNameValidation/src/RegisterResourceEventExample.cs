/*
 * Gathers a RESOURCE event from five required inputs and validates each in order. It then either
 * sends the assembled dictionary to the shared analytics manager or shows the first failing
 * message. The keys it writes are the ones
 * RenrenorGameAnalyticsImplementation.RegisterResourceEvent requires.
 */
using Solmevio.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegisterResourceEventExample : MonoBehaviour 
{
    [SerializeField] private InputField m_pFlowType;
    [SerializeField] private InputField m_pItemType;
    [SerializeField] private InputField m_pItemId;
    [SerializeField] private InputField m_pAmount;
    [SerializeField] private InputField m_pResourceCurrency;
    [SerializeField] private Text m_pErrorText;

    private string ValidateInput()
    {
        if(string.IsNullOrEmpty(m_pFlowType.text))
        {
            return "Flow Type is not an optional parameter!";
        } else
        {
            // Only the exact lowercase strings "sink" and "source" pass; the receiver later turns
            // this text into a GAResourceFlowType.
            if(!m_pFlowType.text.Equals("sink") &&
                !m_pFlowType.text.Equals("source"))
            {
                return "Flow Type must be either 'sink' or 'source'!";
            }
        }

        if (string.IsNullOrEmpty(m_pItemType.text))
        {
            return "Item Type is not an optional parameter!";
        }

        if (string.IsNullOrEmpty(m_pItemId.text))
        {
            return "Item Id is not an optional parameter!";
        }

        if(string.IsNullOrEmpty(m_pAmount.text))
        {
            return "Amount is not an optional parameter!";
        } else 
        {
            float fParsedAmount = 0f;
            // Amount may be fractional, unlike the purchase amount, and is parsed with the current
            // culture, so whether "2,5" or "2.5" passes depends on that culture.
            bool bResult = float.TryParse(m_pAmount.text, out fParsedAmount);
            if(!bResult)
            {
                return "Amount must be parseable to float!";
            }
        }

        if(string.IsNullOrEmpty(m_pResourceCurrency.text))
        {
            return "Resource Currency is not an optional parameter!";
        }

        return string.Empty;
    }

    public void OnTryRegister()
    {
        string sMsg = ValidateInput();
        if(string.IsNullOrEmpty(sMsg))
        {
            m_pErrorText.gameObject.SetActive(false);

            Dictionary<string, object> pEntries = new Dictionary<string, object>();
            pEntries.Add("flowType", m_pFlowType.text);
            pEntries.Add("itemType", m_pItemType.text);
            pEntries.Add("itemId", m_pItemId.text);
            // Parsed again and boxed as float, which the receiver needs for its (float) cast. Item
            // id length and unknown item types or currencies are handled on the receiving side.
            pEntries.Add("amount", float.Parse(m_pAmount.text));
            pEntries.Add("resourceCurrency", m_pResourceCurrency.text);
            AnalyticsSingleton.Instance.RegisterEvent(RenrenorAnalyticsEventType.RESOURCE, pEntries);
        } else
        {
            m_pErrorText.text = sMsg;
            m_pErrorText.gameObject.SetActive(true);
        }
    }
}
