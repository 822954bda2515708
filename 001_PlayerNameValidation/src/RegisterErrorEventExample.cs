/*
 * Sends an ERROR event built from a name, a severity and an optional message once name and
 * severity are filled in; otherwise it shows the validation message.
 */
using Solmevio.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegisterErrorEventExample : MonoBehaviour
{
    [SerializeField] private InputField m_pName;
    [SerializeField] private InputField m_pSeverity;
    [SerializeField] private InputField m_pMessage;
    [SerializeField] private Text m_pErrorText;

    private string ValidateInput()
    {
        if (string.IsNullOrEmpty(m_pName.text))
        {
            return "Name is not an optional parameter!";
        }

        // Severity is only checked for presence; RenrenorGameAnalyticsImplementation later
        // converts the text to GAErrorSeverity with ParseEnum.
        if (string.IsNullOrEmpty(m_pSeverity.text))
        {
            return "Severity is not an optional parameter!";
        }

        return string.Empty;
    }

    public void OnTryRegister()
    {
        string sMsg = ValidateInput();
        if (string.IsNullOrEmpty(sMsg))
        {
            m_pErrorText.gameObject.SetActive(false);

            // Keys match those read by the implementations: "severity" and "message" by the
            // GameAnalytics one, "name" by the Unity Analytics one.
            Dictionary<string, object> pEntries = new Dictionary<string, object>();
            pEntries.Add("name", m_pName.text);
            pEntries.Add("severity", m_pSeverity.text);
            if (!string.IsNullOrEmpty(m_pMessage.text))
            {
                pEntries.Add("message", m_pMessage.text);
            }
            AnalyticsSingleton.Instance.RegisterEvent(RenrenorAnalyticsEventType.ERROR, pEntries);
        }
        else
        {
            m_pErrorText.text = sMsg;
            m_pErrorText.gameObject.SetActive(true);
        }
    }
}
