/*
 * Hooks the anti-cheat value types so that detected tampering flags the player locally and reports
 * a tag to the game web service. The flag lives in PlayerPrefs under PREFS_KEY_CHEATER with three
 * states: -1 when never flagged, 1 when flagged but not yet accepted by the server, and 0 when
 * accepted. While the state is 1, the report is sent again each time a main menu panel wakes,
 * until a passing response moves the state to 0.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Trigger;
using Solmevio.Web;
using UnityEngine;

public class NodeInitCheatDetection : BaseCoroutineNode {

    public const string PREFS_KEY_CHEATER = "NodeInitCheatDetection.m_bSendTag";
    public const string PREFS_KEY_TYPE = "NodeInitCheatDetection.m_sLatest";

    public override string[] InputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    public override string NodeDescription
    {
        get
        {
            return "Initializes Cheat detector.";
        }
    }

    public override string[] OutputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
    {
        ObscuredInt.onCheatingDetected += OnDetectInt;
        ObscuredLong.onCheatingDetected += OnDetectInt;
        int iValue = PlayerPrefs.GetInt(PREFS_KEY_CHEATER, -1);
        
        // A flag still pending from an earlier session is resent when the main menu wakes.
        if (iValue == 1)
        {
            RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, OnPanelOnWake);
        }
        yield break;
    }

    protected void OnDetectSpeed()
    {
        TagPlayer("PossibleSpeedHacking");
    }

    protected void OnDetectInt()
    {
        TagPlayer("PossibleMemoryHacking");
    }

    /// <summary>
    /// Sets both wallet currencies to -99999 and every consumable's quantity to -99. Any exception
    /// is swallowed, so TagPlayer still goes on to send the tag.
    /// </summary>
    protected void ApplyLocalChanges()
    {
        try
        {
            Wallet.CurrentHardCurrency = -99999;
            Wallet.CurrentSoftCurrency = -99999;
            List<PowerupDataManager.PowerupItem> lConsumables = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupsByCategory(PowerupData.Category.Consumable);

            for (int i = 0; i < lConsumables.Count; i++)
            {
                lConsumables[i].pItemSave.Quantity = -99;
            }
        }
        catch
        {
        }
    }

    protected void TagPlayer(string sTag)
    {
        int iValue = PlayerPrefs.GetInt(PREFS_KEY_CHEATER, -1);

        // State 0 means the server already accepted a tag, so later detections do nothing.
        if (iValue == 0)
        {
            return;
        }

        PlayerPrefs.SetInt(PREFS_KEY_CHEATER, 1);
        PlayerPrefs.SetString(PREFS_KEY_TYPE, sTag);

        int iPlayerId = PlayerDataManager.GetData().ProfileData.PlayerId;

        ApplyLocalChanges();

        // If the service is missing or not ready, the state stays 1 and the report waits for the
        // next main menu wake.
        if (GameWebService.GetInstance() != null && GameWebService.GetInstance().IsReady())
        {
            GameWebService.GetInstance().CallProcessAddTag(sTag, OnResponseTagPlayer);
        }
    }

    protected void OnResponseTagPlayer(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            GameUtility.DoUpdateAssets();
            // Only a passing response clears the pending state to 0, which ends the retries.
            PlayerPrefs.SetInt(PREFS_KEY_CHEATER, 0);
        }
    }

    protected void OnPanelOnWake(RenrenorTriggerEvent pEvent)
    {
        if (pEvent.HasParam<MainMenuWindow>(0))
        {
            string sTag = PlayerPrefs.GetString(PREFS_KEY_TYPE, "PossibleHacking");

            TagPlayer(sTag);
            pEvent.Cancel();
        }
    }
}
