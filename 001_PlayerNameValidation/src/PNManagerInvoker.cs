/*
 * Registers the device for remote push notifications once. Afterwards it schedules local
 * notifications each time the application is paused, using message delays and texts from the
 * server definitions. Initialize must run first, because OnApplicationPause schedules only when
 * Initialized is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Solmevio.Localization;
using DeltaDNA;
using Solmevio.UI;
using Solmevio.Patterns;

public class PNManagerInvoker : MonoBehaviour
{
    public bool Initialized
    {
        get;
        set;
    }

    private string[] m_lMessages;
    private long[] m_lSeconds;
    private int m_iNumMessages;

	private static PNManager.OnFinishCallback ut;


    public void Initialize()
    {
        if (!Initialized)
        {
            ScheduleRemoteNotifications();

            m_lSeconds = GameServerDefs.GetData().GetPushMessagesTime();
            m_lMessages = GameServerDefs.GetData().GetPushMessagesContents();

            // Only as many messages as all three arrays can supply are scheduled; for example, 5
            // push ids, 3 delays and 4 texts give 3.
            m_iNumMessages = Mathf.Min(NotificationServices.PUSH_MESSAGES.Length, m_lSeconds.Length, m_lMessages.Length);

            Initialized = true;
        }
    }

    protected void OnApplicationPause(bool bPauseStatus)
    {
        if (bPauseStatus && Initialized)
        {
            ScheduleLocalNotifications();
        }
    }

    #region Remote Notifications

    private void ScheduleRemoteNotifications()
    {
        int iSubGameId = 40;
        string sPlayerId = PlayerDataManager.Data.ProfileData.PlayerId.ToString();

        string sLanguage = Lokaki.GetUsingLanguage().ToString();
        // The language sent is the text of the first id in the language's LokakiID attribute when
        // one exists, and otherwise the enum name.
        LokakiID pLanguageAttributes = EnumAttributeHelper.GetAttributeOfType<LokakiID>(Lokaki.GetUsingLanguage());
        if (pLanguageAttributes != null && pLanguageAttributes.m_vId != null && pLanguageAttributes.m_vId.Length > 0)
        {
            sLanguage = Lokaki.GetText(pLanguageAttributes.m_vId[0]);
        }

        string sAddress = GameServerDefs.GetData().GetPNAddress();
        string sGCMSenderId = "YOUR_GCM_SENDER_ID";


        // The completion callback ignores both arguments, so a registration result is not acted on
        // here.
        PNManager.RegisterForRemoteNotifications(iSubGameId, sPlayerId, sLanguage, sAddress, sGCMSenderId, delegate(bool bHasError, string sError) { });     
    }

    #endregion

    #region Local Notifications

    private void ScheduleLocalNotifications()
    {
        // Each pause schedules every message again. Index i pairs the i-th push id with the i-th
        // delay and text.
        for (int i = 0; i < m_iNumMessages; ++i)
        {
            PNManager.SchedulePN(NotificationServices.PUSH_MESSAGES[i], m_lSeconds[i], "Rio 2016: Vinicius's Run", m_lMessages[i]);
        }
    }
    #endregion
}
