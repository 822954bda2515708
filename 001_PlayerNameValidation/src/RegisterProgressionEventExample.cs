/*
 * Builds a PROGRESSION event from a status, up to three progression levels and an optional integer
 * score. It rejects combinations the GameAnalytics path cannot represent. It then hands the
 * dictionary to the shared analytics manager or shows the first validation message.
 */
using Solmevio.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegisterProgressionEventExample : MonoBehaviour
{
    [SerializeField] private InputField m_pProgressStatus;
    [SerializeField] private InputField m_pProgression01;
    [SerializeField] private InputField m_pProgression02;
    [SerializeField] private InputField m_pProgression03;
    [SerializeField] private InputField m_pValue;
    [SerializeField] private Text m_pErrorText;

    private string ValidateInput()
    {
        if (string.IsNullOrEmpty(m_pProgressStatus.text))
        {
            return "ProgressionStatus is not an optional parameter!";
        } else
        {
            // The comparison is exact and case-sensitive, so "Start" or "start " is rejected; only
            // the three lowercase words pass.
            if(!m_pProgressStatus.text.Equals("start") &&
                !m_pProgressStatus.text.Equals("fail") &&
                !m_pProgressStatus.text.Equals("complete"))
            {
                return "ProgressionStatus must be either start, fail or complete!";
            }    
        }

        if (string.IsNullOrEmpty(m_pProgression01.text))
        {
            return "Progression 01 is not an optional parameter!";
        }

        // Level 02 stays optional, but a level 03 without a level 02 is refused because the
        // GameAnalytics implementation ignores level 03 unless level 02 is present.
        if(string.IsNullOrEmpty(m_pProgression02.text))
        {
            if(!string.IsNullOrEmpty(m_pProgression03.text))
            {
                return "Progression 03 cannot be sent without Progression 02!";
            }
        }

        // The field is named Value but is sent as "score"; it must parse as an int, so "12.5" is
        // rejected.
        if (!string.IsNullOrEmpty(m_pValue.text))
        {
            int iParsedInt = 0;
            bool bResult = Int32.TryParse(m_pValue.text, out iParsedInt);
            if (!bResult)
            {
                return "Score must be parseable to int!";
            }
        }

        return string.Empty;
    }

    public void OnTryRegister()
    {
        string sMsg = ValidateInput();
        if (string.IsNullOrEmpty(sMsg))
        {
            m_pErrorText.gameObject.SetActive(false);

            Dictionary<string, object> pEntries = new Dictionary<string, object>();
            pEntries.Add("progressionStatus", m_pProgressStatus.text);
            pEntries.Add("progression01", m_pProgression01.text);
            // Empty optional levels are left out of the dictionary rather than sent as empty
            // strings, since the receiver tests only for key presence.
            if(!string.IsNullOrEmpty(m_pProgression02.text)) 
            {
                pEntries.Add("progression02", m_pProgression02.text);
            }
            if (!string.IsNullOrEmpty(m_pProgression03.text))
            {
                pEntries.Add("progression03", m_pProgression03.text);
            }
            if (!string.IsNullOrEmpty(m_pValue.text))
            {
                // Boxed as int so the receiver's (int) unboxing succeeds.
                pEntries.Add("score", Int32.Parse(m_pValue.text));
            }
            AnalyticsSingleton.Instance.RegisterEvent(RenrenorAnalyticsEventType.PROGRESSION, pEntries);
        }
        else
        {
            m_pErrorText.text = sMsg;
            m_pErrorText.gameObject.SetActive(true);
        }
    }
}
