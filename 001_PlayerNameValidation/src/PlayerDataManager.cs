/*
 * Keeps the player's profile saved locally and on the game web service, and reacts to game trigger
 * events. The first instance built becomes the singleton and subscribes its handlers to reward,
 * results, account-sync, rename, tutorial and pause events; ClearInstance unsubscribes and
 * releases it. SavePlayerProgress is where handlers and sync callbacks end up: it writes the local
 * save and, when asked and the player has a server id, uploads it. Account and Facebook sync send
 * the serialized save to the server and may replace it with the server copy, while a static
 * custom-data table is cached in memory with a PlayerPrefs fallback. Leaderboard scores go out
 * through a retrying coroutine, and the current season is requested on resume when the UTC hour
 * has changed since the last check.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio;
using Solmevio.Trigger;
using Solmevio.Combat;
using Solmevio.Patterns;
using Solmevio.RewardCenter;
using Solmevio.Social.Facebook;
using Solmevio.Utils;
using Solmevio.Web;
using static Solmevio.Utils.UnityPrefs;
using Solmevio.JSON;

public class PlayerDataManager : SingletonClass<PlayerDataManager>
{	
	// This var will be read when parse player_custom_data RS JSON from Web Service.
	//  It must be updated manually with custom parse.
	private static Hashtable m_pPlayerCustomData = null;
	
	/// <summary>
	/// Every SavePlayerProgress call sets this to false; CheckIn and CheckOut save only while it is
	/// true.
	/// </summary>
	protected bool m_bChanged = false;
    /// <summary>
    /// Cleared by CheckOut and returned by IsFreshSession.
    /// </summary>
    protected bool m_bFreshSession; //First time in-game every time
		
	/// <summary>
	/// Completion callback for the one pending server save; OnSavePlayerProgress calls it and
	/// clears it, and a second sync started before the first replies overwrites it, so the earlier
	/// callback is never called.
	/// </summary>
	protected System.Action<bool> m_delOnSync;

    /// <summary>
    /// PlayerPrefs key holding the last custom-data JSON that parsed, read back when the in-memory
    /// table is null.
    /// </summary>
    private static string PREFS_CUSTOM_DATA_JSON = "PlayerCustomDataJson";
    /// <summary>
    /// Loading-lock key that marks a season request as in flight.
    /// </summary>
    public static string INPUT_LOCK_KEY_SEASON = "PlayerDataManager.CheckUpdateSeason";

    /// <summary>
    /// UTC hour (0 to 23) of the last season check, set by Init; only the hour is kept, not the
    /// date.
    /// </summary>
    protected int? m_iLatestSeasonCheck = null;

    // Component Life Cycle

	public PlayerDataManager() : base()
	{
		// Only the first instance runs Init and becomes m_pInstance; later instances neither
		// subscribe to events nor replace it.
		ResolveSingleton();
	}
	
	private void Init()
	{
		// Handlers are registered once per singleton; Clear removes them all through
		// RemoveEvent(this).
		RenrenorTriggerManager.AddEvent(REWARD_EVENT.OnItemCollectFinish , OnItemCollectFinish);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnResultsAnimationEnded, OnResultsAnimationEnded);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSyncAccountFinish, OnSyncAccountFinish);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPlayerRename, OnPlayerRename);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted, OnTutorialCompleted);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnApplicationPause, OnApplicationPause);
        
        // Seeds the season check so a resume within the same UTC hour as startup does not request
        // the season.
        UpdateLatestSeasonCheck();
    }

    public static void ClearInstance()
    {
        // Unsubscribing before nulling stops the old instance from still handling triggers;
        // afterwards a new instance can register. The static custom-data table is not reset here.
        if (m_pInstance != null)
        {
            m_pInstance.Clear();
        }
        m_pInstance = null;
    }

    public void Clear()
    {
        RenrenorTriggerManager.RemoveEvent(this);
    }

    // Component Public Access Methods

    public void ResolveSingleton()
    {
        if (m_pInstance == null)
        {
            Init();
            m_pInstance = this;
        }
    }

	public static Profile Data
	{
		// Data and GetData both forward to the Profile singleton.
		get { return SingletonComponent<Profile>.Instance; }
	}

    public static Profile GetData()
    {
        return SingletonComponent<Profile>.Instance;
    }

    /// <summary>
    /// Turns the server response into a success flag for the pending sync callback, then clears the
    /// callback so it fires once.
    /// </summary>
    private void OnSavePlayerProgress(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        bool bSuccess;
        if (pResponse.Passed())
        {
            bSuccess = true;
        }
        else
        {
            bSuccess = false;
            Debug.LogWarning("Could not save the player progress");
        }

        //Check sync delegate
        if (m_delOnSync != null)
        {
            m_delOnSync(bSuccess);
            m_delOnSync = null;
        }
    }

    public void SavePlayerProgress(bool bSyncWithServer = false, System.Action<bool> delOnSync = null)
    {
        m_bChanged = false;
        // The local save always happens, even when the server upload is skipped.
        SaveDataManager.Save();

        if (bSyncWithServer)
        {
            // PlayerId must be positive: 0 means no account and -1 an account created but not yet
            // synced, as ProcessLogin treats them.
            if (Data.ProfileData.PlayerId > 0)
            {
                string sPlayerData = SaveDataManager.Serialize();
                if (SingletonComponent<RenrenorWebServiceBase>.HasInstance())
                {
                    // The callback is stored only when the request is actually sent; with no web
                    // service or no positive id it is never called.
                    m_delOnSync = delOnSync;
                    GameWebService.GetInstance().CallProcessSavePlayerProgress(Data.ProfileData.PlayerId, sPlayerData, OnSavePlayerProgress);
                }
                else
                {
                    Debug.LogError("GameWebService has no instance");
                }

                // Written whenever the id is positive, even if the web service instance is
                // missing.
                PlayerPrefs.SetInt("LoggedPlayerId", Data.ProfileData.PlayerId);
            }
            else
            {
                Debug.LogWarning("Could not save the player progress, because player is not synched with server yet. Call ");
            }
        }
    }

    public string GetAccountUid()
    {
        string sAccountUID = string.Empty;
        return sAccountUID;
    }

    public object GetPlayerIdentity()
    {
        Debug.LogWarning("TODO: GetPlayerIdentity()");
        return null;
    }

    public void CreateAccount()
    {
        // -1 marks the account as created locally but not yet synced with the server.
        Data.ProfileData.PlayerId = -1;

        Solmevio.Social.GameCenter.RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
        // The Game Center name is used only when Game Center exists and is authenticated;
        // otherwise the profile name is left as it was.
        if (pGameCenter != null && pGameCenter.IsAuthenticated())
        {
            Data.ProfileData.SetName(pGameCenter.GetPlayerName());
        }

        RenrenorTriggerManager.TriggerEvent("OnAccountCreated");
    }

    /// <summary>
    /// Returns whether the caller should sync the account. Example: PlayerId 0 creates the account
    /// (id becomes -1) and returns true; -1 returns true; 42 returns false. Any other value,
    /// including other negatives, takes the final branch and returns false.
    /// </summary>
    public bool ProcessLogin()
    {

        bool bSyncAccount = false;
        if (Data.ProfileData.PlayerId == 0)
        {
            Debug.Log("Account not found. Create it");
            CreateAccount();
            bSyncAccount = true;
        }
        else if (Data.ProfileData.PlayerId == -1)
        {
            Debug.Log("Account found. But not syched yet");
            bSyncAccount = true;
        }
        else
        {
            Debug.Log("Account found and already syched yet");
        }

        return bSyncAccount;
    }

    public void Logout()
    {
        SaveDataManager.Clear();
    }

    /// <summary>
    /// Failed or unparsable responses are ignored. When the server marks the result mandatory, its
    /// player_data table is re-encoded to JSON and replaces the local save before custom data is
    /// applied; the save that follows is local only, so nothing is uploaded again.
    /// </summary>
    protected void OnSyncAccount(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            JsonObjectHelper pJsonObject = GameWebService.GetJsonObjectResult(pResponse);
            if (pJsonObject.IsInitialized())
            {
                if (pJsonObject.GetBool("mandatory"))
                {
                    Debug.Log("synch local data");
                    SaveDataManager.Load(MiniJSON.JsonEncode(pJsonObject.GetHastable("player_data")));
                }

                SetPlayerCustomData(pJsonObject.GetString("custom_data"));

                SavePlayerProgress();
            }
        }
    }

    public void SyncAccount(RenrenorWebRequestCallback pCallback = null)
    {
        // OnSyncAccount runs before the caller's callback, so the callback sees the local data
        // already merged.
        GameWebService.GetInstance().CallProcessVerifyAccountSynchronization(PlayerDataManager.Data.ProfileData.PlayerId, SaveDataManager.Serialize(), (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
            OnSyncAccount(pRequest, pResponse);
            if (pCallback != null)
            {
                pCallback(pRequest, pResponse);
            }
        });
    }

    public void SyncAccountWithFacebook(RenrenorWebRequestCallback pCallback = null)
    {
        // Needs a logged-in Facebook session and a non-empty FbId; otherwise only a warning is
        // logged and pCallback is not invoked.
        if (RenrenorDirect.Facebook != null && RenrenorDirect.Facebook.IsLogged() && PlayerDataManager.Data.ProfileData.FbId != string.Empty)
        {
            GameWebService.GetInstance().CallProcessVerifyPlayerSyncFacebook(PlayerDataManager.Data.ProfileData.PlayerId, SaveDataManager.Serialize(), (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
                OnSyncAccount(pRequest, pResponse);
                if (pCallback != null)
                {
                    pCallback(pRequest, pResponse);
                }
            });
        }
        else
        {
            Debug.LogWarning("Action not completed because palyer is not logged or with fbId correctly loaded");
        }
    }

    public void SyncFacebookFriends(FBUserData[] friends, RenrenorWebRequestCallback pCallback = null)
    {
        // Each friend becomes a hashtable so the whole list can be sent as one JSON array.
        ArrayList pFriendList = new ArrayList();
        for (int i = 0; i < friends.Length; i++)
        {
            pFriendList.Add(friends[i].ToHashtable());
        }

        GameWebService.GetInstance().CallProcessFacebookFriends(PlayerDataManager.Data.ProfileData.PlayerId, MiniJSON.JsonEncode(pFriendList), (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
            // The timestamp read by MayGetFriends is updated on every response, passed or failed.
            PlayerDataManager.Instance.UpdateLastGetFriendsCounter();
            if (pCallback != null)
            {
                pCallback(pRequest, pResponse);
            }
        });
    }

    /// <summary>
    /// Chains four steps: fetching the player's own Facebook info, account sync, friend fetch and
    /// friend sync. OnSyncCompleted gets false at the first step that fails and true only after the
    /// friend sync passes.
    /// </summary>
    public void FullFacebookSync(System.Action<bool> OnSyncCompleted)
    {
        RenrenorDirect.Facebook.GetPlayerFbInfo((result, pData) => {
            if (result < 0)
            {
                OnSyncCompleted(false);
                return;
            }

            //Set Facebook Data
            Data.ProfileData.SetFacebookData(pData);

            // Runs after SetFacebookData, so the FbId check inside SyncAccountWithFacebook sees
            // whatever that call stored.
            SyncAccountWithFacebook((RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
                if (pResponse.Passed())
                {
                    //Facebook Get Friends
                    RenrenorDirect.Facebook.GetFriendsModule().GetFriends((FBUserData[] vUserData) => {
                        PlayerDataManager.Instance.SyncFacebookFriends(vUserData, (RenrenorWebRequestData pRequestSyncFriends, RenrenorWebRequestResponse pResponseSyncFriends) => {
                            if (pResponseSyncFriends.Passed())
                            {
                                OnSyncCompleted(true);
                            }
                            else
                            {
                                OnSyncCompleted(false);
                            }
                        });
                    }, true);
                }
                else
                {
                    OnSyncCompleted(false);
                }
            });
        }, "me");
    }

    /// <summary>
    /// Compares UTC calendar dates, not elapsed hours, and returns false when no timestamp was ever
    /// stored. Example: a fetch on the 10th gives 1 day on the 11th (false) and 2 days on the 12th
    /// (true).
    /// </summary>
    public bool MayGetFriends()
    {
        DateTime vCurrentTime = DateTime.UtcNow;
        long iLatestCounter = PlayerPrefsX.GetLong("FacebookLastGetFriendsKey");

        if (iLatestCounter > 0)
        {
            // The stored value is the DateTime ticks written by UpdateLastGetFriendsCounter.
            DateTime vLatestTime = new DateTime(iLatestCounter);

            int iPassedDays = (vCurrentTime.Date - vLatestTime.Date).Days;
            int iThreshold = 1; //1=days to pass

            if (iPassedDays > iThreshold)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    public void UpdateLastGetFriendsCounter()
    {
        PlayerPrefsX.SetLong("FacebookLastGetFriendsKey", DateTime.UtcNow.Ticks);
    }

    public void FullFacebookSync()
    {
    }

    /// <summary>
    /// Only JSON that parses is cached and persisted; on a failed parse or an exception the
    /// previous table and stored string stay as they were.
    /// </summary>
    public static void SetPlayerCustomData(string sJsonData)
    {
        try
        {
            JsonObjectHelper pJsonObjectHelper = new JsonObjectHelper(sJsonData);

            if (pJsonObjectHelper.IsInitialized())
            {
                m_pPlayerCustomData = pJsonObjectHelper.ToHashtable();
                PlayerPrefs.SetString(PREFS_CUSTOM_DATA_JSON, sJsonData);
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("Error parsing PlayerCustomData:" + sJsonData);
        }
    }

    /// <summary>
    /// Returns the value's string form, or an empty string when the key is missing or no data can
    /// be loaded.
    /// </summary>
    public static string GetPlayerCustomData(string sKey)
    {    
        if (m_pPlayerCustomData != null)
        {
            if(m_pPlayerCustomData.ContainsKey(sKey))
            {
                return m_pPlayerCustomData[sKey].ToString();
            }
        }
        else
        {
            //Retrieve from PlayerPrefs in case WB is not working on client.
            if (PlayerPrefs.HasKey(PREFS_CUSTOM_DATA_JSON))
            {
                // Refills the cache from the persisted JSON; the recursive call then takes the
                // cached branch, so it recurses at most once.
                SetPlayerCustomData(PlayerPrefs.GetString(PREFS_CUSTOM_DATA_JSON));
                if (m_pPlayerCustomData != null)
                {
                    return GetPlayerCustomData(sKey);
                }
                else
                {
                    // Deletes stored JSON that no longer parses, so later lookups skip this
                    // fallback.
                    PlayerPrefs.DeleteKey(PREFS_CUSTOM_DATA_JSON);
                }
            }
        }

        return string.Empty;
    }

	public void VerifyServerRequests()
    {
    }
	
	protected void InitDefs()
	{
		// IsLoaded always returns true, so this returns at once.
		if(IsLoaded())
			return;
	}
	
    public bool IsLoaded()
    {
		return true;
    }

    public bool IsFreshSession()
    {
        return m_bFreshSession;
    }

    public void CheckUniqueSession()
    {
    }

    /// <summary>
    /// Saves locally only when m_bChanged is set, with no upload.
    /// </summary>
    public void CheckIn()
    {
        CheckUniqueSession();
        if (m_bChanged)
        {
            SavePlayerProgress();
        }
    }

    public void CheckOut()
    {
        // Data is confirmed, not more fresh session after that
        m_bFreshSession = false; 
		// m_bFreshSession is already cleared above, even when there is nothing to save; the save
		// itself is local only, as in CheckIn.
		if(m_bChanged)
		{
			SavePlayerProgress();
		}
    }

    protected void OnItemCollectFinish(RenrenorTriggerEvent pEvent)
    {
        // Rewards that are null or not yet collected are ignored.
        GameRewardData pGameRewardData = pEvent.GetParam<GameRewardData>(0);
        if (pGameRewardData != null && pGameRewardData.IsCollected())
        {
            AddReward(pGameRewardData);
        }
    }

    protected void OnResultsAnimationEnded(RenrenorTriggerEvent pEvent)
    {
        // Nothing is saved or posted when the results popup is not found.
        ResultsNormalPopup pPopup = UIPopupManager.GetPopup<ResultsNormalPopup>(true);
        if (pPopup != null)
        {
            // Uploads progress after every run, whether or not the score is a record.
            SavePlayerProgress(true);

            //Send to Google Leaderboard
            ResultsNormalPopup.SummaryData pSummaryData = pPopup.GetSummaryData();
            if (pSummaryData != null)
            {
                if (pSummaryData.IsNewRecord())
                {
                    // Only a new record is posted, with the run distance as the score.
                    UpdateLeaderboardScore(pSummaryData.GetDistance());
                }
            }
        }
    }

    protected void OnSyncAccountFinish(RenrenorTriggerEvent pEvent)
    {
        bool bSyncAccount = pEvent.GetParam<bool>(0);
        if (bSyncAccount)
        {
            // After a sync that reported true, the stored best run is posted to the leaderboard.
            UpdateLeaderboardScore(Profile.BestRun);
        }
    }

    protected void OnPlayerRename(RenrenorTriggerEvent pEvent)
    {
        // The best run is posted again after a rename, through the same retrying coroutine.
        UpdateLeaderboardScore(Profile.BestRun);
    }

    protected void OnTutorialCompleted(RenrenorTriggerEvent pEvent)
    {
        string sTutorialId = pEvent.GetParam<string>(0);

        if (!string.IsNullOrEmpty(sTutorialId))
        {
            bool bVerified = true;
            bool bSaveProgress = true;
            // The get-started tutorial is marked completed but not saved here; any other tutorial
            // is saved locally at once.
            if (TutorialHelper.IsGetStartTutorial(sTutorialId))
            {
                bSaveProgress = false;
            }
            
            if (bVerified)
            {
                Profile.SetTutorialCompleted(sTutorialId);
                if (bSaveProgress)
                {
                    SavePlayerProgress();
                }
            }
        }
    }

    protected void OnApplicationPause(RenrenorTriggerEvent pEvent)
    {
        // Pausing uploads progress; resuming runs the hourly season check.
        bool bPaused = pEvent.GetParam<bool>(0);

        if (bPaused)
        {
            SavePlayerProgress(true);
        }
        else
        {
            //If the current time gone over the next wave time, then request to the server again

            CheckUpdateSeason();
        }
    }

    //Google Leaderboard
	public void UpdateLeaderboardScore(int iNewScore)
    {
		// Without a web service instance the score is dropped, not queued.
		if (SingletonComponent<RenrenorWebServiceBase>.HasInstance())
		{
			Scheduler.Execute(_UpdateLeaderboardScore(iNewScore));
		}
    }

    /// <summary>
    /// Makes up to five attempts. Each sends the score, yields a frame at a time until the callback
    /// fills the nullable response, then stops on success or waits 10 real-time seconds. Example:
    /// five failures take five requests and about 50 seconds of waiting, then the coroutine ends
    /// without reporting anything.
    /// </summary>
    protected IEnumerator _UpdateLeaderboardScore(int iNewScore)
    {
        int iRetryCount = 5;
        float fWaitInterval = 10f;
        bool bSuccess = false;

        for (int i = 0; i < iRetryCount; i++)
        {
            RenrenorWebRequestResponse? pReceivedResponse = null;
            GameWebService.GetInstance().CallProcessAddLeaderboardScore(iNewScore, (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
                pReceivedResponse = pResponse;
            });
            // The callback may arrive on a later frame; polling keeps the coroutine from reading a
            // response that does not exist yet.
            while (pReceivedResponse == null)
            {
                yield return null; //wait...
            }

            if (pReceivedResponse.Value.Passed())
            {
                //Done!
                break;
            }
			else
			{
	            //Try again..
	            yield return new WaitForSecondsRealTime(fWaitInterval);
			}
        }
    }

    public void AddReward(GameRewardData pGameRewardData)
    {
        if (pGameRewardData == null)
        {
            return;
        }

        // Each item is cast to GameRewardDataItem; only power-up and currency rewards are applied,
        // and other reward types are skipped.
        object[] pRewardData = pGameRewardData.GetRewardsAll();
        foreach (GameRewardDataItem pItem in pRewardData)
        {
            if (pItem.IsRewardType<PowerUpName>())
            {
                PowerupDataManager.GetInstance().AddReward(pItem);
            }
            else if (pItem.IsRewardType<SHOP_ITEM_CURRENCY>())
            {
                SHOP_ITEM_CURRENCY iCurrencyType = pItem.GetRewardEnum<SHOP_ITEM_CURRENCY>();
                int iAmount = pItem.GetAmount();
                // The currency is added with the Reward origin.
                Wallet.AddCurrency(iCurrencyType, iAmount, Wallet.CurrencyOrigin.Reward);
            }
        }
    }

    #region Season
    protected void UpdateLatestSeasonCheck()
    {
        // Stores the hour alone, so checks compare hours and not dates.
        m_iLatestSeasonCheck = DateTime.UtcNow.Hour;
    }

    public void CheckUpdateSeason()
    {
        // Returns quietly until the web service exists and reports ready.
        if (!SingletonComponent<RenrenorWebServiceBase>.HasInstance() || !GameWebService.GetInstance().IsReady())
        {
            return;
        }
        
        //Not check the new season if the hud or results are opening.
        if (UIWindowManager.IsOpen<GameplayHUDWindow>() && !UIPopupManager.IsOpen<ResultsNormalPopup>())
        {
            // Returns while the gameplay HUD window is open, unless the results popup is open as
            // well.
            return;
        }

        bool bCheckSeason = false;
        if (m_iLatestSeasonCheck.HasValue)
        {
            // Example: last check at 14:10 UTC; a resume at 14:55 skips and one at 15:02 requests.
            // Because only the hour is compared, a resume at 14:30 the next day also skips.
            DateTime vNow = DateTime.UtcNow;
            int iNowHour = vNow.Hour;
            //Request again if we are in a new hour
            if (m_iLatestSeasonCheck.Value != iNowHour)
            {
                bCheckSeason = true;
            }
            else //Not pass the hour
            {
                bCheckSeason = false;
            }
        }
        else
        {
            bCheckSeason = true;
        }

        if (bCheckSeason)
        { 
            // The hour is recorded before the request, so a failed request is not tried again
            // until the hour changes.
            UpdateLatestSeasonCheck();
            RequestSeason();
        }
    }

    public void RequestSeason()
    {
        // The loading entry keyed by INPUT_LOCK_KEY_SEASON also serves as the in-flight flag;
        // OnReceiveSeason closes it.
        if (Loading.IsShowLoading(INPUT_LOCK_KEY_SEASON))
        {
            //If request is in progress, avoid calling this method again
            return;
        }

        Loading.ShowLoading(INPUT_LOCK_KEY_SEASON);
		GameWebService.GetInstance().CallRequestCurrentSeason(OnReceiveSeason);
    }

    protected void OnReceiveSeason(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        // Closed first, on every response, so a failed request does not leave the lock set.
        Loading.CloseLoading(INPUT_LOCK_KEY_SEASON, true);
        if (pResponse.Passed())
        {
            int iCurrentSeason = Profile.GetInstance().ProfileData.Season;
            int iNewSeason;
			JsonObjectHelper pJsonObject = GameWebService.GetJsonObjectResponse(pResponse);
			if(pJsonObject.IsInitialized())
			{
				// A missing result reads as -1.
				iNewSeason = pJsonObject.GetInt("result", -1);
				// On a change the new season is stored, saved locally and assets are updated; an
				// unchanged season does nothing.
				if(iCurrentSeason != iNewSeason)
				{
					Profile.GetInstance().ProfileData.Season = iNewSeason;
					SavePlayerProgress();
					GameUtility.DoUpdateAssets();
				}
			}
        }
    }
    #endregion
}
