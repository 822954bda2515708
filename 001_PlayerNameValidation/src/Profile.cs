/*
 * Keeps the player's persistent profile as a single scene component and exposes its fields through
 * static properties that return defaults when no instance exists. Each setter skips unchanged
 * values and otherwise raises the matching static event, and a few setters also save at once. At
 * game over, OnGameOver folds the run's distance and obstacle count into the history, the records
 * and the total, pushes scores to the leaderboard service, and saves. Tutorial progress and rename
 * history live in separate objects that are rebuilt from JSON strings on load and written back to
 * the save payload by OnPreDataSave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Solmevio;
using Solmevio.Trigger;
using Solmevio.Util;
using PlayerNameValidation;
using Solmevio.Localization;

public class Profile : Solmevio.Patterns.SingletonComponent<Profile>, IPlayerDataSave
{
	/// <summary>
	/// Gates Load: when false, Awake leaves the default ProfileData in place and the tutorial and
	/// rename objects stay null until LoadFromJson runs.
	/// </summary>
	public bool load;
	
	static public event Action<int> OnTotalRunUpdated;
	static public event Action<int> OnNewBestRun;
	static public event Action<int> OnMostObstaclesBroken;
	static public event Action<int> OnGamesPlayedUpdated;
	static public event Action<List<int>> OnLatestDistancesUpdated;
	static public event Action<bool> OnBootsCollectedUpdated;
	static public event Action<bool> OnHeadphoneCollectedUpdated;

	static public int TotalRun
	{
		get
		{
			if (Profile.Instance == null) { return 0; }
			return Profile.Instance.ProfileData.TotalRun;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.TotalRun == value) { return; }
            Profile.Instance.ProfileData.TotalRun = value;
			if (OnTotalRunUpdated != null) { OnTotalRunUpdated(Profile.Instance.ProfileData.TotalRun); }
		}
	}
	static public int BestRun
	{
		get
		{
			if (Profile.Instance == null) { return 0; }
			return Profile.Instance.ProfileData.BestRun;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.BestRun == value) { return; }
            Profile.Instance.ProfileData.BestRun = value;
			if (OnNewBestRun != null) { OnNewBestRun(Profile.Instance.ProfileData.BestRun); }
			// Snapshots the current run as JSON only when a best run is set and run data exists,
			// so the stored best-run JSON belongs to the run that set the record.
			if(GameManager.GetCurrentRunData() != null)
			{
				BestRunData m_CurrentRunData = GameManager.GetCurrentRunData();
				Profile.Instance.ProfileData.BestRunJson = m_CurrentRunData.ToJson();
			}
		}
	}

	static public bool FirstGame
	{
		get
		{
			if (Profile.Instance == null) { return true; }
			return Profile.Instance.ProfileData.FirstGame;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			// Unlike most setters here, this saves on every assignment, even when the value does
			// not change.
			Profile.Instance.ProfileData.FirstGame = value;
			Profile.Instance.Save();
		}
	}

	/// <summary>
	/// Held on the component rather than in ProfileData, so Serialize and Save do not include it,
	/// and Awake resets it to true on each launch.
	/// </summary>
	private bool firstNotification;
	static public bool FirstNotification
	{
		get
		{
			if (Profile.Instance == null) { return true; }
			return Profile.Instance.firstNotification;
		}
		set
		{
			if (Profile.Instance == null) { return; }
            Profile.Instance.firstNotification = value;
		}
	}

	static public int MostObstaclesBroken
	{
		get
		{
			if (Profile.Instance == null) { return 0; }
			return Profile.Instance.ProfileData.MostObstaclesBroken;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.MostObstaclesBroken == value) { return; }
            Profile.Instance.ProfileData.MostObstaclesBroken = value;
			if (OnMostObstaclesBroken != null) { OnMostObstaclesBroken(Profile.Instance.ProfileData.MostObstaclesBroken); }
		}
	}

	static public int GamesPlayed
	{
		get
		{
			if (Profile.Instance == null) { return 0; }
			return Profile.Instance.ProfileData.GamesPlayed;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.GamesPlayed == value) { return; }
            Profile.Instance.ProfileData.GamesPlayed = value;
			if (OnGamesPlayedUpdated != null) { OnGamesPlayedUpdated(Profile.Instance.ProfileData.GamesPlayed); }
		}
	}

	static public List<int> LatestDistances
	{
		get
		{
			if (Profile.Instance == null) { return new List<int>(); }
			// Replaces a null list in place, so callers can always append to the returned list,
			// and changes made to it persist.
			if (Profile.Instance.ProfileData.LatestDistances == null) { Profile.Instance.ProfileData.LatestDistances = new List<int>(); }
			
			return Profile.Instance.ProfileData.LatestDistances;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			// Compares by reference, so setting the same list after editing it raises no event.
			if (Profile.Instance.ProfileData.LatestDistances == value) { return; }
            Profile.Instance.ProfileData.LatestDistances = value;
			if(OnLatestDistancesUpdated != null) { OnLatestDistancesUpdated (Profile.Instance.ProfileData.LatestDistances); }
		}
	}

	static public bool BootsCollected
	{
		get
		{
			if (Profile.Instance == null) { return false; }
			return Profile.Instance.ProfileData.BootsCollected;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.BootsCollected == value) { return; }
            Profile.Instance.ProfileData.BootsCollected = value;
			if (OnBootsCollectedUpdated != null) { OnBootsCollectedUpdated (Profile.Instance.ProfileData.BootsCollected); }
		}
	}

	static public bool HeadphoneCollected
	{
		get
		{
			if (Profile.Instance == null) { return false; }
			return Profile.Instance.ProfileData.HeadphoneCollected;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.HeadphoneCollected == value) { return; }
            Profile.Instance.ProfileData.HeadphoneCollected = value;
			if (OnHeadphoneCollectedUpdated != null) { OnHeadphoneCollectedUpdated (Profile.Instance.ProfileData.HeadphoneCollected); }
		}
	}

    static public int ApplicationPirated
	{
		get
		{
			if (Profile.Instance == null) { return 0; }
			return Profile.Instance.ProfileData.ApplicationPirated;
		}
		set
		{
			if (Profile.Instance == null) { return; }
			if (Profile.Instance.ProfileData.ApplicationPirated == value) { return; }
            Profile.Instance.ProfileData.ApplicationPirated = value;
			Profile.Instance.Save ();
		}
	}

	ProfileData m_ProfileData;
    public ProfileData ProfileData
	{
		get
		{
			// Created lazily so callers never see null, even before Load or LoadFromJson runs.
			if(m_ProfileData == null){ m_ProfileData = new ProfileData(); }
			
			return m_ProfileData;
		}
		set
		{
			m_ProfileData = value;
		}
	}
	

	TutorialData m_pTutoData;
	PlayerNameValidation.RenameData m_pRenameData;

	protected override void Awake () {
		base.Awake ();

		// Awake subscribes and OnDestroy unsubscribes, so the static event does not keep calling a
		// destroyed component.
		GameCycle.OnGameOver += OnGameOver;

		firstNotification = true;

		// Runs before the trigger handlers are registered, so InitJsonData has already built the
		// tutorial and rename objects by the time OnPreDataSave can read them.
		Load ();

		RenrenorTriggerManager.AddEvent((System.Enum)GAME_TRIGGER.OnPreDataSave, OnPreDataSave);
		RenrenorTriggerManager.AddEvent("OnAccountCreated", OnAccountCreated);
	}
	private void OnDestroy()
	{
		GameCycle.OnGameOver -= OnGameOver;

		RenrenorTriggerManager.RemoveEvent(this);
	}
	void OnGameOver()
	{
		int m_CurrentDistance = GameManager.Distance;
		int m_CurrentObstacles = GameManager.Obstacles;

		// Latest Distances
		if(ProfileData.LatestDistances == null)
		{
			ProfileData.LatestDistances = new List<int>();
		}
		// Newest distance goes first. The list is changed directly, so OnLatestDistancesUpdated is
		// not raised here.
		ProfileData.LatestDistances.Insert(0, m_CurrentDistance);
		
		// Keep only 100
		if(ProfileData.LatestDistances.Count > 100)
		{
			// One insert per call means removing one item is enough: at a count of 101, index 100
			// is the oldest entry.
			ProfileData.LatestDistances.RemoveAt(100);
		}

		// Best Run
		if(m_CurrentDistance > ProfileData.BestRun)
		{
            // Goes through the static setter so OnNewBestRun fires and the current run's JSON is
            // stored. The comparison uses the stored value, so a tie does not count as a new
            // record.
            BestRun = m_CurrentDistance;

			if(RenrenorDirect.GameCenter != null)
			{
				string m_LeaderboardID = GameServerDefs.GetData().GetLongestDistanceId();
                RenrenorDirect.GameCenter.PushScore(m_LeaderboardID, (long)BestRun);
			}
		}

		// Most Obstacles
		if(m_CurrentObstacles > ProfileData.MostObstaclesBroken)
		{
			// Same rule as the best run: only a strictly higher count replaces the record and
			// raises OnMostObstaclesBroken.
			MostObstaclesBroken = m_CurrentObstacles;
		}

		// Total Run
		TotalRun += m_CurrentDistance;

		if(RenrenorDirect.GameCenter != null)
		{
			string m_LeaderboardID = GameServerDefs.GetData().GetLongestTotalDistanceId();
            RenrenorDirect.GameCenter.PushScore(m_LeaderboardID, (long)TotalRun);
		}

		Save ();
	}
	
    public void Load()
	{
        if (!load) {
            return;
        }
        // Replaces the profile before InitJsonData, which parses TutoJson and RenameJson from the
        // new data.
        ProfileData = ProfileData.Load();
		InitJsonData ();
	}
	
    public void Save()
	{
		ProfileData.Save();
	}

	public void Clear()
	{
        ProfileData.Clear();
		// Rename history is left as it is, and tutorial queries return false until InitJsonData or
		// ResetAllTutorial creates the object again.
		m_pTutoData = null;
	}

	public object Serialize()
	{
		return ProfileData;
	}

	public void LoadFromJson(object sObj)
	{
		if(sObj != null)
		{
			// Throws InvalidCastException when the object is not a ProfileData.
			ProfileData profile = (ProfileData)sObj;
			
			ProfileData = profile;
			
			InitJsonData();

			// Profiles with no first-login time get the current UTC ticks, so GetAccountAge
			// measures from this load.
			if(ProfileData.FirstLogin == 0)
			{
				ProfileData.FirstLogin = GetDateNow().Ticks;
			}
		}
		else
		{
			Debug.LogError("LoadFromJson has an invalid Object: "+sObj);
		}
	}

	public int GetId()
	{
		return ProfileData.PlayerId;
	}

	protected void InitJsonData()
	{
		// Rebuilt on each call, so tutorial and rename state added since the last save and not yet
		// written to ProfileData is discarded.
		m_pTutoData = new TutorialData();
		m_pTutoData.FromJson(ProfileData.TutoJson);
		
		m_pRenameData = new PlayerNameValidation.RenameData();
		m_pRenameData.FromJson(ProfileData.RenameJson);
	}

	// Tutorial methods
	static public bool IsTutorialCompleted(string sTutorialName)
	{
		bool bRet = false;
		
		if (Profile.Instance != null && Profile.Instance.m_pTutoData != null)
		{
			bRet = Profile.Instance.m_pTutoData.IsCompleted(sTutorialName);
		}
		
		return bRet;
	}
	static public void SetTutorialCompleted(string sTutorialName)
	{
		if (Profile.Instance != null && Profile.Instance.m_pTutoData != null)
		{
			// Changes only the in-memory object. It reaches the save data when OnPreDataSave
			// writes TutoJson.
			Profile.Instance.m_pTutoData.SetCompleted(sTutorialName, true);
		}
	}
	static public void ResetAllTutorial()
	{
		if (Profile.Instance != null)
		{
			Profile.Instance.m_pTutoData = new TutorialData();
		}
	}
	static public bool IsTutorialCompletedAll()
	{
		bool bRet = false;
		if (Profile.Instance != null && Profile.Instance.m_pTutoData != null)
		{
			// An empty list is passed, so the result depends only on how TutorialData treats an
			// empty set.
			bRet = Profile.Instance.m_pTutoData.IsCompletedAll(new string[]{
			});
		}
		
		return bRet;
	}

	static public TutorialData GetTutoData()
	{
		if (Profile.Instance != null)
		{
			return Profile.Instance.m_pTutoData;
		}
		
		return null;
	}

	protected DateTime GetDateNow()
	{
        return DateTime.UtcNow;
	}
	public TimeSpan GetAccountAge()
	{
		// Stored as UTC ticks. A value of 0 means year 1, so the age comes out as roughly two
		// thousand years.
		long ticks = ProfileData.FirstLogin;
		
		DateTime date = new DateTime(ticks);
		DateTime now = GetDateNow();
		
		TimeSpan dif = now - date;
		
		return dif;
	}
	
	public bool MayRename()
	{
		bool bRet = true;
		
		// With no rename object or no past renames, renaming is always allowed.
		if (m_pRenameData != null && m_pRenameData.GetRenameCount() > 0)
		{
			DateTime dateLatest = m_pRenameData.GetLatestRenameDate();
			DateTime now = GetDateNow();
			
			TimeSpan dif = now - dateLatest;
			
			int cooldown = GameServerDefs.GetData().GetNameCooldown();
			// The cooldown is in seconds. For example, with a cooldown of 86400 and the last
			// rename 3600 seconds ago, 3600 < 86400, so this returns false.
			if (dif.TotalSeconds < cooldown)
			{
				bRet = false;
			}
		}
		
		return bRet;
	}
	
	public void SetPlayerName(string sName)
	{
		if (m_pRenameData != null)
		{
			// Records the rename without checking MayRename, so callers must check the cooldown
			// first, or the cooldown restarts from now.
			m_pRenameData.AddName(sName, GetDateNow());
		}
        ProfileData.SetName(sName);
	}

	public RenameData GetRenameData()
	{
		return m_pRenameData;
	}

	protected void OnAccountCreated(RenrenorTriggerEvent pEvent)
	{
		// Sets these fields on the profile without saving, so they persist with the next save.
		ProfileData.FirstLogin = GetDateNow().Ticks;
		ProfileData.SetBemobi(GameUtility.IsBemobiBuild());
		ProfileData.SetAlternativeStores(GameUtility.IsAlternativeStores());
	}
	
	protected void OnPreDataSave(RenrenorTriggerEvent pEvent)
	{
		// The payload's profile is updated, so in-memory tutorial and rename state reaches storage
		// only through this handler.
		SaveDataManager.Data pData = pEvent.GetParam<SaveDataManager.Data>(0);
		if (pData != null)
		{
			if (m_pTutoData != null)
			{
				pData.profile.TutoJson = m_pTutoData.ToJson();
			}
			if (m_pRenameData != null)
			{
				pData.profile.RenameJson = m_pRenameData.ToJson();
			}
			pData.profile.Language = Lokaki.GetUsingLanguage().ToString();
			pData.profile.SetBemobi(GameUtility.IsBemobiBuild());
			pData.profile.SetAlternativeStores(GameUtility.IsAlternativeStores());
		}
	}
}
