/*
 * Adapts the Google Play Games plugin to the IRenrenorSocialGameCenter interface through Unity's
 * Social API. Start activates the platform and registers this instance. LogIn authenticates, then
 * loads achievements into a cached list before answering the caller. Achievement lookups read that
 * cache first, fall back to the plugin and add what they find. The login callback is kept in a
 * field across the asynchronous steps and is called at most once per login.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Solmevio.Social.GameCenter;

public class RenrenorGooglePlayGames : MonoBehaviour, IRenrenorSocialGameCenter {

    #region Private fields

    /// <summary>
    /// Holds the caller's login callback until authentication and achievement loading finish; it is
    /// cleared after being called, so a later response cannot call it again.
    /// </summary>
    private Action<string> m_pOnLoginResponse;
    private List<IAchievement> m_pAchievementList = new List<IAchievement>();

    #endregion

    #region MonoBehaviour

    public void Start() {
        PlayGamesPlatform.DebugLogEnabled = false;

        PlayGamesPlatform.Activate();

        RenrenorSocialGameCenter.RegisterGCSystem(this);                    
    }

    #endregion

    #region IGameCenter

    public string GetPlayerName() {
        return Social.Active.localUser.userName;
    }

    public string GetPlayerIdentifier() {
        return Social.Active.localUser.id;
    }

    public void LogIn(Action<string> pOnResponse) {
        m_pOnLoginResponse = pOnResponse;
        Social.Active.localUser.Authenticate(OnLoginResponse);
    }

    private void LoadAchievements() {
        Social.Active.LoadAchievements(OnLoadAchievements);
    }

    /// <summary>
    /// On success the caller is answered only after OnLoadAchievements runs; on failure the caller
    /// gets an error text at once.
    /// </summary>
    private void OnLoginResponse(bool bSuccess) {
        if (bSuccess) {
            LoadAchievements();
            
        } else if (m_pOnLoginResponse != null) {
            m_pOnLoginResponse("Service is unavailable.");
            m_pOnLoginResponse = null;
        }        
    }

    private void OnLoadAchievements(IAchievement[] pAchievementList) {

        // A null result keeps the previous cache, while a non-null one replaces it completely.
        if (pAchievementList != null) {
            m_pAchievementList = new List<IAchievement>();
            m_pAchievementList.AddRange(pAchievementList);
        }

        if (m_pOnLoginResponse != null) {
            // A null message tells the caller the login succeeded.
            m_pOnLoginResponse(null);
        }

        m_pOnLoginResponse = null;
    }

    public void LogOut(Action<string> pOnResponse) {
        PlayGamesPlatform.Instance.SignOut();

        if (pOnResponse != null) {
            // Success is judged by reading the authenticated flag right after SignOut; an empty
            // string reports success and any other text reports an error.
            if (!Social.localUser.authenticated) {
                pOnResponse(string.Empty);
            } else {
                pOnResponse("Something went wrong! Could not logout!");
            }
        }
    }

    public bool IsAuthenticated() {
        return Social.Active.localUser.authenticated;
    }

    public string GetServiceName() {
        return "GooglePlay";
    }

    public void PushScore(string sLeaderboardId, long iScore) {
        Social.Active.ReportScore(iScore, sLeaderboardId, null);
    }

    public void ShowLeaderboards(string sLeaderboardId) {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(sLeaderboardId);
    }

    public void PushAchievement(string sAchievementIdentifier, float fPercent) {
        // The input is a 0-to-1 fraction scaled to the 0-to-100 range passed to ReportProgress;
        // for example 0.25 becomes 25.
        double dPercent = Convert.ToDouble(fPercent * 100f);
        Social.Active.ReportProgress(sAchievementIdentifier, dPercent, null);
    }

    public void ShowAchievements() {
        Social.Active.ShowAchievementsUI();       
    }

    public IAchievement[] GetAchievementList() {
        // Returns a copy, so callers cannot change the cache through the array.
        return m_pAchievementList.ToArray();
    }
    
    public IAchievement GetAchievementById(string sId) {
        if (m_pAchievementList != null) {
            foreach (IAchievement pAchievement in m_pAchievementList) {
                if (sId == pAchievement.id) {
                    return pAchievement;
                }
            }
        }
                
        // The id is not cached yet, so the plugin's own record is converted and added to the
        // cache, and the next lookup for this id is answered by the loop above.
        GooglePlayGames.BasicApi.Achievement pGPGAchievement = PlayGamesPlatform.Instance.GetAchievement(sId);
                      
        if (pGPGAchievement != null) {
            try {
                double dPercent = 100;

                // Step progress is used only when both counts are positive; for example 3 of 12
                // steps gives 25, otherwise the default 100 stands.
                if (pGPGAchievement.CurrentSteps > 0 && pGPGAchievement.TotalSteps > 0) {
                    dPercent = pGPGAchievement.CurrentSteps * 100.0 / pGPGAchievement.TotalSteps;
                }

                // The hidden flag is the inverse of IsRevealed, and the current time is recorded
                // as the report date.
                RenrenorAchievementData pAchievementData = new RenrenorAchievementData(this, pGPGAchievement.IsUnlocked,
                    !pGPGAchievement.IsRevealed, pGPGAchievement.Id, DateTime.Now, dPercent);
                
                m_pAchievementList.Add(pAchievementData);

                return pAchievementData;

            } catch (Exception e) {
                Debug.LogError("[RenrenorGPG] error creating achievent: " + e.Message);
            }
        } else {
            Debug.LogError("[RenrenorGPG] has no achievement id[" + sId + "]");
        }

        return null;
    }

    public bool IsAchievementDataLoaded() {
        //Google Play Games plugin doesn't wait for that
        return true;
    }

    #endregion
}
