/*
 * Loads achievement definitions from JSON and tracks which ones are unlocked. Initialize keeps
 * only the active definitions, keyed by Id, and listens for unlock events and game center
 * authentication. It then subscribes each achievement to its own event name and announces the full
 * set. Every unlock event pushes its progress to the game center. Completions (progress 1 or more)
 * are also stored in PlayerPrefs as a space-separated list of ids, which is read back lazily or on
 * authentication. OnDisable removes the registrations and drops both collections.
 */
using Solmevio.JSON;
using Solmevio.Persistency;
using Solmevio.Trigger;
using Solmevio.Utils;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RenrenorAchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Holds the unlocked achievement ids joined by single spaces.
    /// </summary>
    private const string ACHIEVEMENTS_PLAYERPREFS_KEY = "ACHIEVEMENTS";

    [SerializeField]
    private Solmevio.Social.GameCenter.RenrenorSocialGameCenter m_pRenrenorSocialGameCenter = null;

    /// <summary>
    /// Null until first loaded from PlayerPrefs, either on authentication or by the first save.
    /// </summary>
    private List<string> m_lUnlockedAchievements = null;
    private Dictionary<string, IRenrenorAchievement> m_dAchievements = null;

    public Dictionary<string, IRenrenorAchievement> Achievements { get { return m_dAchievements; } }
    /// <summary>
    /// Set inside AddEventTriggers, which runs straight through to its yield during StartCoroutine.
    /// It is therefore already true when Initialize returns, provided at least one achievement
    /// loaded.
    /// </summary>
    public bool Initialized { get; private set; }

    private void SyncAchievements()
    {
        if(!PlayerPrefs.HasKey(ACHIEVEMENTS_PLAYERPREFS_KEY))
        {
            m_lUnlockedAchievements = new List<string>();
        }
        else
        {
            string sAchievements = PlayerPrefs.GetString(ACHIEVEMENTS_PLAYERPREFS_KEY);
            try
            {
                // A stored empty string splits into a list with one empty entry, not an empty
                // list.
                string[] pUnlockedAchievements = sAchievements.Split(' ');
                m_lUnlockedAchievements = new List<string>(pUnlockedAchievements);
            }
            catch(Exception e)
            {
                Debug.LogWarning("[RenrenorAchievementsManager]: Exception occurred during achievements parsing: " + e.Message);
                m_lUnlockedAchievements = new List<string>();
            }
        }
    }

    /// <summary>
    /// Initialized is not reset here, so a later Initialize call on this component returns at once.
    /// </summary>
    protected virtual void OnDisable()
    {
        RenrenorTriggerManager.RemoveEvent(this);

        if(m_dAchievements != null)
        {
            m_dAchievements.Clear();
            m_dAchievements = null;
        }

        if(m_lUnlockedAchievements != null)
        {
            m_lUnlockedAchievements.Clear();
            m_lUnlockedAchievements = null;
        }
    }

    public void Initialize(string sAchievementsJson)
    {
        // Makes repeated calls no-ops once initialization has completed.
        if(Initialized == true)
        {
            return;
        }

        if(!string.IsNullOrEmpty(sAchievementsJson))
        {
            JsonObjectHelper pHelper = new JsonObjectHelper(sAchievementsJson);
            if(pHelper.IsInitialized())
            {
                m_dAchievements = new Dictionary<string, IRenrenorAchievement>();

                Hashtable[] lAchievementsInfo = pHelper.ToArray(null);
                for(int i = 0; i < lAchievementsInfo.Length; i++)
                {
                    Hashtable pAchievementInfo = lAchievementsInfo[i];
                    // Each entry is built inside its own try, so one bad entry is logged and
                    // skipped. A duplicate Id makes Add throw, so the first entry with that Id is
                    // kept.
                    try
                    {
                        RenrenorAchievement pAchievement = new RenrenorAchievement(pAchievementInfo);
                        if(pAchievement.IsActive)
                        {
                            m_dAchievements.Add(pAchievement.Id, pAchievement);
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.LogWarning("[" + gameObject.name + "]: Invalid RenrenorAchievement: " + e.Message);
                    }
                }

                // With no active achievements nothing is registered and Initialized stays false.
                if(m_dAchievements.Count <= 0)
                {
                    Debug.LogWarning("[" + gameObject.name + "]: There's no achievements!");
                }
                else
                {
                    // Register for unlocking triggers & sync with GameCenter
                    RenrenorTriggerManager.AddEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", OnAchievementUnlocked);
                    // Reloads the unlocked list from PlayerPrefs each time the game center reports
                    // authentication.
                    RenrenorTriggerManager.AddEvent("OKTLIB_ON_GAME_CENTER_AUTHENTICATED", (pEvent) =>
                    {
                        SyncAchievements();
                    });

                    StartCoroutine(AddEventTriggers());
                }
            }
        }
        else
        {
            Debug.LogError("[" + gameObject.name + "]: Achievements could not be loaded!");
        }
    }

    /// <summary>
    /// Subscribes each achievement that has an event name directly to that trigger. It then
    /// broadcasts a copied array of all achievements, so listeners cannot change the dictionary.
    /// </summary>
    private IEnumerator AddEventTriggers()
    {
        if(m_dAchievements != null)
        {
            foreach(IRenrenorAchievement pIRenrenorAchievement in m_dAchievements.Values)
            {
                if(pIRenrenorAchievement != null && !string.IsNullOrEmpty(pIRenrenorAchievement.EventName))
                {
                    RenrenorTriggerManager.AddEvent(pIRenrenorAchievement.EventName, pIRenrenorAchievement.OnEventTriggered);
                }
            }

            IRenrenorAchievement[] lAchievements = new IRenrenorAchievement[m_dAchievements.Count];
            m_dAchievements.Values.CopyTo(lAchievements, 0);

            Initialized = true;

            RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_ACHIEVEMENTS_INITIALIZED", lAchievements);
        }
        else
        {
            Debug.LogError("[" + gameObject.name + "]: Triggers could not be added!");
        }

        yield return null;
    }

    private void OnAchievementUnlocked(RenrenorTriggerEvent pEvent)
    {
        // The event must carry the achievement first and a float progress second. Events shaped
        // differently are ignored.
        if(pEvent.HasParam<RenrenorAchievement>(0) && pEvent.HasParam<float>(1))
        {
            RenrenorAchievement pAchievement = pEvent.GetParam<RenrenorAchievement>(0);
            if(pAchievement != null)
            {
                float fProgress = pEvent.GetParam<float>(1);
                if (m_pRenrenorSocialGameCenter == null)
                {
                    // Falls back to the instance from RenrenorDirect when none was assigned in the
                    // inspector.
                    m_pRenrenorSocialGameCenter = RenrenorDirect.GameCenter;
                }
                // Partial progress is pushed too, but only values of 1 or more are recorded
                // locally.
                m_pRenrenorSocialGameCenter.PushAchievement(pAchievement.ApiId, fProgress);

                if(fProgress >= 1.0f)
                {
                    SaveAchievement(pAchievement.Id);
                }
            }
            else
            {
                Debug.Log("Achievement is null!");
            }
        }
    }

    private void SaveAchievement(string sAchievementId)
    {
        // Loads the stored list on first use if authentication has not loaded it yet.
        if(m_lUnlockedAchievements == null)
        {
            SyncAchievements();
        }

        // An id already recorded is not added or written again.
        if(m_lUnlockedAchievements.Contains(sAchievementId))
        {
            return;
        }
        else
        {
            m_lUnlockedAchievements.Add(sAchievementId);
            try
            {
                // Ids ["a", "b"] are stored as "a b", the same format SyncAchievements splits.
                string sUnlockedAchievements = string.Join(" ", m_lUnlockedAchievements.ToArray());
                PlayerPrefs.SetString(ACHIEVEMENTS_PLAYERPREFS_KEY, sUnlockedAchievements);
                PlayerPrefs.Save();
            }
            catch(Exception e)
            {
                Debug.LogError("[RenrenorAchievementsManager]: Could not serialize achievements. Exception: " + e.Message);
            }
        }
    }
}
