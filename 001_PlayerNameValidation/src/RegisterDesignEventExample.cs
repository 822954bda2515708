/*
 * Collects a design event's name, id and optional numeric value from input fields and validates
 * them. It then sends them to the shared analytics manager as a DESIGN event dictionary, or shows
 * the first validation message.
 */
using Solmevio.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegisterDesignEventExample : MonoBehaviour 
{
    [SerializeField] private InputField m_pEventName;
    [SerializeField] private InputField m_pEventId;
    [SerializeField] private InputField m_pValue;
    [SerializeField] private Text m_pErrorText;

    private string ValidateInput()
    {
        if(string.IsNullOrEmpty(m_pEventName.text)) 
        {
            return "Event Name is not an optional parameter!";
        }

        if (string.IsNullOrEmpty(m_pEventId.text))
        {
            return "Event Id is not an optional parameter!";
        }

        // Value is optional: an empty field skips the float check, but any text must parse with
        // float.TryParse under the current culture.
        if(!string.IsNullOrEmpty(m_pValue.text))
        {
            float fParsedFloat = 0;
            bool bResult = float.TryParse(m_pValue.text, out fParsedFloat);
            if(!bResult)
            {
                return "Value must be parseable to float!";
            }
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
            pEntries.Add("name", m_pEventName.text);
            pEntries.Add("eventId", m_pEventId.text);
            if(!string.IsNullOrEmpty(m_pValue.text))
            {
                // Stored as a boxed float, which RenrenorGameAnalyticsImplementation unboxes with
                // a (float) cast; a boxed double there would throw and drop the event.
                pEntries.Add("value", float.Parse(m_pValue.text));
            }
            AnalyticsSingleton.Instance.RegisterEvent(RenrenorAnalyticsEventType.DESIGN, pEntries);
        } else
        {
            m_pErrorText.text = sMsg;
            m_pErrorText.gameObject.SetActive(true);
        }
    }
}
