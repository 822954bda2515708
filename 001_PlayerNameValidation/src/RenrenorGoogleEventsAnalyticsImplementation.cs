/*
 * Forwards event counts to Google Play Games events. RegisterEvent reads an event name and an
 * amount. IncrementEvent then translates the name into a Google event id using a lookup table
 * loaded once from a downloaded JSON file, and increments that event by the amount. The events
 * client and the lookup table are both fetched lazily on first use and kept for later calls.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi.Events;
using Solmevio.Analytics;
using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Social.GameCenter;
using Solmevio.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenrenorGoogleEventsAnalyticsImplementation : IRenrenorAnalyticImplementation 
{
    private IEventsClient m_pEventsClient;
    private Dictionary<string, string> m_dGoogleEventsDict;

    public RenrenorGoogleEventsAnalyticsImplementation()
    {
    }

    public RenrenorAnalyticsEventType[] GetSupportedTypes()
    {
        return new RenrenorAnalyticsEventType[] {RenrenorAnalyticsEventType.RESOURCE };
    }

    public bool IsEnabled()
    {
        return IsInitialized();
    }

    public bool IsInitialized()
    {
        // Reports true when no social game center exists or it uses another implementation; only
        // with Google Play Games does the result follow authentication.
        if (SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            if (SingletonComponent<RenrenorSocialGameCenter>.GetInstance().Implementation is RenrenorGooglePlayGames)
            {
                return SingletonComponent<RenrenorSocialGameCenter>.GetInstance().IsAuthenticated();
            }
        }
        return true;
    }

    public void RegisterEvent(Dictionary<string, object> pParams)
    {
        RegisterEvent(RenrenorAnalyticsEventType.RESOURCE, pParams);
    }

    public void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams)
    {
        if (pParams.ContainsKey("eventId") && pParams.ContainsKey("amount"))
        {
            string sEventName = pParams["eventId"].ToString();
            uint iAmount;

            // The amount goes through text, so a boxed 5f or "5" yields 5, while "2.5" or "-1"
            // fails and nothing is sent.
            if(uint.TryParse(pParams["amount"].ToString(), out iAmount))
            {
                IncrementEvent(sEventName, iAmount);
            } else
            {
                LogWarning("Could not parse Amount to uint!");
            }
        } else
        {
            Log("Params do not match!");
        }
    }


    #region Not Implemented.
    public void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt, string sSignature){}
    #endregion

    #region Internal_Functions
    private void IncrementEvent(string sEventName, uint iAmount)
    {
        // The client is taken from the platform only while none is cached; once stored, it is
        // reused.
        if (m_pEventsClient == null && PlayGamesPlatform.Instance!=null && PlayGamesPlatform.Instance.Events != null)
        {
            m_pEventsClient = PlayGamesPlatform.Instance.Events;
        }

        if (m_pEventsClient != null)
        {
            if(m_dGoogleEventsDict == null)
            {
                LoadDictionary();
            }
            string sEventId;
            // Names without an entry in the table are skipped without any warning.
            if (m_dGoogleEventsDict!=null && m_dGoogleEventsDict.TryGetValue(sEventName, out sEventId))
            {
                Log("Trying to increment event [" + sEventName + "] by [" + iAmount + "] steps.");
                m_pEventsClient.IncrementEvent(sEventId, iAmount);
            }
        }
    }

    private void LoadDictionary()
    {
        // The table is created before loading, so if the file cannot be read it stays empty and is
        // not loaded again, because IncrementEvent reloads only while it is null.
        m_dGoogleEventsDict = new Dictionary<string, string>();

        string sFile = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.GoogleEvents);

        JsonObjectHelper pJson = new JsonObjectHelper(sFile);
        if (pJson.IsInitialized())
        {
            foreach (Hashtable pEvent in pJson.ToArray(null))
            {
                if (pEvent.ContainsKey("name") && pEvent.ContainsKey("id"))
                {
                    string sEvent = pEvent["name"].ToString();
                    string sValue = pEvent["id"].ToString();
                    // Dictionary.Add throws on a repeated name, so each event name may appear only
                    // once in the file.
                    m_dGoogleEventsDict.Add(sEvent, sValue);

                    Log("Added Google Event with Name: ["+ sEvent+ "] Id: ["+ sValue + "]");
                }
            }
        }
    }

    #endregion

    #region Log_Functions
    private static void Log(string msg)
    {
    }
    private static void LogWarning(string msg)
    {
        msg = "[RenrenorGoogleEventsAnalyticsImplementation]: " + msg;
        Debug.LogWarning(msg);
    }
    private static void LogError(string msg)
    {
        msg = "[RenrenorGoogleEventsAnalyticsImplementation]: " + msg;
        Debug.LogError(msg);
    }
    #endregion
}
