/*
 * Reads a purchase from five input fields and checks them in a fixed order. It then either shows
 * the first failing message in the error text or passes the values to the shared analytics
 * manager's RegisterPurchase. OnTryRegister is the entry point, and it relies on ValidateInput
 * having accepted the amount before parsing it again.
 */
using Solmevio.Analytics;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RegisterBusinessEventExample : MonoBehaviour 
{
    [SerializeField] private InputField m_pCartType;
    [SerializeField] private InputField m_pItemType;
    [SerializeField] private InputField m_pItemId;
    [SerializeField] private InputField m_pAmount;
    [SerializeField] private InputField m_pCurrency;
    [SerializeField] private Text m_pErrorText;

    /// <summary>
    /// Returns the first problem found, checking fields top to bottom, or an empty string when
    /// every field passes; the caller treats empty as success.
    /// </summary>
    private string ValidateInput()
    {
        if(string.IsNullOrEmpty(m_pCartType.text))
        {
            return "Cart Type is not an optional parameter!";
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
            int iParsedNum = 0;
            // Int32.TryParse with default settings accepts an optional sign and surrounding spaces
            // but no separators, so "-5" passes while "1,000" or "2.5" fail.
            bool bResult = Int32.TryParse(m_pAmount.text, out iParsedNum);
            if(!bResult)
            {
                return "Amount must be parseable to int. It cannot have commas, dots, etc.";
            }
        }

        if (string.IsNullOrEmpty(m_pCurrency.text))
        {
            return "Currency is not an optional parameter!";
        }

        return string.Empty;
    }

    public void OnTryRegister()
    {
        string sMsg = ValidateInput();
        if(string.IsNullOrEmpty(sMsg))
        {
            m_pErrorText.gameObject.SetActive(false);

            // Int32.Parse here cannot throw because validation already accepted the same text;
            // receipt and signature are passed as null.
            AnalyticsSingleton.Instance.RegisterPurchase(m_pCurrency.text,
                                                            Int32.Parse(m_pAmount.text), 
                                                            m_pItemType.text, 
                                                            m_pItemId.text, 
                                                            m_pCartType.text,
                                                            null,
                                                            null);
        } else
        {
            m_pErrorText.text = sMsg;
            m_pErrorText.gameObject.SetActive(true);
        }
    }
}
