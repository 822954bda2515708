/*
 * Singleton that builds mission objects from the downloaded quest JSON, restores their saved
 * progress and keeps up to MAX_ACTIVE_MISSIONS of them active. Awake spawns each mission from the
 * pool matching its type, sorts the missions, indexes them by ID, splits them into repeatable and
 * non-repeatable lists, disables all of them and then loads saved state. That order matters
 * because Load looks missions up in the dictionary. Start fills free active slots and fires an
 * "<ID>Completed" trigger for each unfinished active mission. GameCycle events enable active
 * missions at game init, disable them and save at game over, and save and then refill the slots on
 * reset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using Solmevio.Spawnpool;
using Solmevio.Trigger;
using Solmevio.Patterns;
using Solmevio.JSON;
using Solmevio.Utils.Extensions;

//! Manager all the missions, load from json and extra options.
public partial class MissionManager : SingletonComponent<MissionManager>, IPlayerDataSave
{
	/// <summary>
	/// Slot count used by UpdateActiveMissions; the list it builds never holds more missions than
	/// this.
	/// </summary>
	public const int MAX_ACTIVE_MISSIONS = 3;

	// Events
	public static event Action<Mission> OnMissionCompleted;
	public static event Action<Mission> OnPartialMissionCompleted;
	
	//Last Event Pattern Trigger constants
	private const string MISSION_TYPE = "missiontype";

	/**************/
	/** PRIVATES **/
	/**************/
	[SerializeField]
	private Transform m_pMissionsRoot;

	/// <summary>
	/// ID lookup used by Load and RestoreMissions; ToDictionary throws on a duplicate key, so two
	/// quests with the same ID would stop Awake at that point.
	/// </summary>
	private Dictionary<string, Mission> missionDictionary;
	private List<Mission> activeMissions;
	private List<Mission> allMissions;
	private List<Mission> nonRepeatableMissions;
	private List<Mission> repeatableMissions;

	private bool m_bIncludeNewMissions;

	[Header("Mission Spawn Pools")]
	[SerializeField]
	private SpawnPool m_pPickPowerupPool;
	[SerializeField]
	private SpawnPool m_pPickPowerupSingleRunPool;
	[SerializeField]
	private SpawnPool m_pSprintPool;
	[SerializeField]
	private SpawnPool m_pCollectItemsPool;
	[SerializeField]
	private SpawnPool m_pProfessionalRunnerPool;
	[SerializeField]
	private SpawnPool m_pObstacleNemesisPool;

	/**************/
	/** PUBLICS **/
	/**************/
	public float RepeatableMissionRate { get; private set; }

	public static List<Mission> AllMissions
	{
		get
		{
			// With no instance, returns a new empty list so callers can iterate without a null
			// check; changes made to that list go nowhere.
			if (Instance == null) return new List<Mission>();
			return Instance.allMissions;
		}
	}

	public static List<Mission> ActiveMissions
	{
		get
		{
			if (Instance == null) return new List<Mission>();
			// Removes finished missions before returning but adds no new ones, since the default
			// argument is false.
			Instance.UpdateActiveMissions();
			return Instance.activeMissions;
		}
	}

	public bool load = true;

	/***************/
	/** BEHAVIOUR **/
	/***************/
	protected override void Awake()
	{
		base.Awake();

		if(m_pMissionsRoot == null)
		{
			// Falls back to this object's transform as the parent for spawned missions.
			m_pMissionsRoot = transform;
		}
		// Probability used in UpdateActiveMissions to stop picking non-repeatable missions early.
		RepeatableMissionRate = GameServerDefs.GetData().GetRepeatableMissionRate();

		// Load all Missions data
		allMissions = LoadMissionData();
		allMissions.Sort();

		missionDictionary = allMissions.ToDictionary(mission => mission.ID);
		
		repeatableMissions = allMissions.Where(m => m.Repeatable == true).ToList();
		nonRepeatableMissions = allMissions.Where(m => m.Repeatable == false).ToList();

		// All disabled
		allMissions.ForEach(m => m.enabled = false);


		// Load data
		Load();

		GameCycle.OnGameInit 	+= OnGameInit;
		GameCycle.OnGameReset 	+= OnGameReset;
		GameCycle.OnGameOver 	+= OnGameOver;


		// When this trigger fires, the active list is pruned of finished, collected missions
		// without new ones being added.
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnMissionCollected
			, ( RenrenorTriggerEvent pEvent )=>
		{
			UpdateActiveMissions();
		} );
	}

	private void Start()
	{
		// Initialize active missions
		UpdateActiveMissions(true);

		foreach (Mission m in activeMissions)
		{
			if (m && !m.Completed)
			{
				m.Init();
				// A mission with ID "m7" gives "m7Completed", sent with the mission's percentage.
				string trigger = "<MissionID>Completed".Replace("<MissionID>", m.ID);
				RenrenorTriggerManager.TriggerEvent(trigger, m.Percentage);
			}
		}
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit 	-= OnGameInit;
		GameCycle.OnGameReset 	-= OnGameReset;
		GameCycle.OnGameOver 	-= OnGameOver;
		
		RenrenorTriggerManager.RemoveEvent(this);
	}

	public static void OnCompleted(Mission mission)
	{
		if(Instance == null)
			return;

		// Missions not loaded by this manager are ignored.
		if(Instance.allMissions.Contains(mission) == false )
		{
			return;
		}

		if(OnMissionCompleted != null)
		{
			OnMissionCompleted(mission);
		}
		string trigger = "<MissionID>Completed".Replace("<MissionID>", mission.ID);
		// The trigger fires after the C# event listeners have run.
		RenrenorTriggerManager.TriggerEvent(trigger, mission.Percentage);
	}

	public static void OnPartialCompleted(Mission mission)
	{
		if(Instance == null)
			return;

		if(Instance.allMissions.Contains(mission) == false )
		{
			return;
		}

		if(OnPartialMissionCompleted != null)
		{
			OnPartialMissionCompleted(mission);
		}
	}

	/*************/
	/** MISSION **/
	/*************/
	List<Mission> LoadMissionData()
	{
		List<Mission> lMissions = new List<Mission>();

		// If the helper fails to initialize, the method returns an empty list and Awake carries on
		// with no missions.
		string file = GameDataDownloader.GetInstance().GetFile( GameDataDownloader.FILES.Quests );

		JsonObjectHelper jsonHelper = new JsonObjectHelper( file );

		if(jsonHelper.IsInitialized())
		{
			//! Logic to create and setup the missions
			foreach(Hashtable data in jsonHelper.ToArray())
			{
				try
				{
					Mission mission = null;
					// A missing key makes the indexer return null and ToString throw; the catch
					// below then skips that entry with a warning.
					Mission.MissionType eMissionType = data[MISSION_TYPE].ToString().ParseEnum<Mission.MissionType>() ;
					

					switch(eMissionType)
					{
						case Mission.MissionType.PickPowerupSingleRun:
							mission = m_pPickPowerupSingleRunPool.Spawn<PickPowerupSingleRunMission>();
							break;

						case Mission.MissionType.Sprint:
							mission = m_pSprintPool.Spawn<Sprint>();
							break;
						case Mission.MissionType.ProfessionalRunner:
							mission = m_pProfessionalRunnerPool.Spawn<ProfessionalRunner>();
							break;
						case Mission.MissionType.ObstacleNemesis:
							mission = m_pObstacleNemesisPool.Spawn<ObstacleNemesisMission>();
							break;
						case Mission.MissionType.CollectItemSingleRun:
							mission = m_pCollectItemsPool.Spawn<CollectItemSingleRun>();
							break;
						// Every type not listed above, such as PickPowerup, spawns a
						// PickPowerupMission.
						default:
							mission = m_pPickPowerupPool.Spawn<PickPowerupMission>();
							break;
					}

					if(mission != null)
					{
						mission.FromHashtable(data);
						mission.cachedTransform.SetParent(m_pMissionsRoot);
						// For example, "[m7] Sprint".
						mission.gameObject.name = "[" + mission.ID + "] " + mission.GetType().ToString();
						lMissions.Add( mission );
					}
				}
				catch(System.Exception e)
				{
					Debug.LogWarning("[" + gameObject.name + "]:" + "Invalid Mission Data: " + e.Message);
				}
			}
		}
		
		return lMissions;
	}

	public bool IsActiveMission(Mission m, bool bCheckActiveMissionsList = true)
	{
		if (m == null) return false;

		// Passing false skips the membership test; UpdateActiveMissions does this while rebuilding
		// the slots.
		if (bCheckActiveMissionsList && !activeMissions.Contains(m)) 
		{
			return false;
		}
		
		// A completed mission stays active until its reward has been collected.
		if (m.Completed) return !m.WasRewardCollected();

		return true;
	}

	/// <summary>
	/// Keeps each still-active mission at its slot index and counts the free slots. When
	/// bIncludeNewMissions is true, it fills the free slots from non-repeatable candidates and then
	/// from repeatable ones. For example, old list [A completed and collected, B] gives slots
	/// [null, B, null] and a count of 2.
	/// </summary>
	void UpdateActiveMissions(bool bIncludeNewMissions = false)
	{

		if (activeMissions == null) activeMissions = new List<Mission>();
		if (allMissions == null || allMissions.Count == 0) 
		{
			print(@"[MissionManager] Data not loaded.");
			return;
		}

		// Check how many missions can be spawned
		int count = 0;
		Mission[] activesMissions = new Mission[MAX_ACTIVE_MISSIONS];

		for (int i = 0; i < MAX_ACTIVE_MISSIONS; i++)
		{
			
			if (activeMissions.Count > 0 && activeMissions.Count > i && IsActiveMission(activeMissions[i], false))
			{
				activesMissions[i] = activeMissions[i];
			}
			else
			{
				count++; // Count how many missions can be spawned or replaced
			}
		}
		//! Fill the missions if there is space or it is necesssary
		if (bIncludeNewMissions)
		{
			// Decide if Active mission will have a repeatable missions
			// Missions that can be spawned.
			List<Mission> spawnableMissions = new List<Mission>();

			
			// The candidate list is empty here, so retry is true whenever at least one slot is
			// free.
			bool retry = (spawnableMissions.Count != count);

			//! Check non-repeatable missions
			if (retry)
			{
				foreach (Mission m in nonRepeatableMissions)
				{
					if (m.Completed && m.WasRewardCollected()) continue;
					// Skips missions that are finished and collected, and those in the old active
					// list, so a mission just dropped from a slot is not picked again.
					if (activeMissions.Contains(m)) continue;

					spawnableMissions.Add(m);
					retry = (spawnableMissions.Count != count);

					if (!retry) break;

					// After each non-repeatable pick, stops early with probability
					// RepeatableMissionRate, leaving the remaining slots for repeatable missions;
					// with a rate of 0.3, roughly three picks in ten end the loop here.
					if (UnityEngine.Random.Range(0.0f, 1.0f) <= RepeatableMissionRate) // Weight the repeatable missions
					{
						break;
					}
				}
			} // !retry

			//! Check repeatable missions
			if (retry)
			{
				// Before any repeatable mission is used, the whole set is reset if every one of
				// them has been collected.
				ResetRepeatableMissions();

				// Fill with repeatable missions
				foreach (Mission m in repeatableMissions)
				{
					if (m.Completed && m.WasRewardCollected()) continue;
					if (activeMissions.Contains(m)) continue;
				
					spawnableMissions.Add(m);
					retry = (spawnableMissions.Count != count);

					if (!retry) break;
				}
			}

			//! Update the free active slots
			int index = 0;
			// Fills only the null slots, in order, from the candidates: slots [null, B, null] with
			// candidates [C, D] become [C, B, D].
			for (int i = 0; i < MAX_ACTIVE_MISSIONS; i++)
			{			
				if (activesMissions[i] != null) continue;

				activesMissions[i] = (spawnableMissions.Count > index) ? spawnableMissions[index] : null;
				index++;
			}
		}
		activeMissions = activesMissions.ToList();
		// Compacting removes the gaps, so the result can hold fewer than three missions and later
		// ones move forward; [null, B, null] with nothing added becomes [B].
		activeMissions.RemoveAll((item) => item == null);
	}

	void ResetRepeatableMissions()
	{
		if (repeatableMissions == null || repeatableMissions.Count <= 0) return;

		// Resets all repeatable missions and saves only when every one of them has had its reward
		// collected, which restarts their cycle.
		if (repeatableMissions.All(m => m.WasRewardCollected() ))
		{
			repeatableMissions.ForEach((m) => m.ResetData());
			Save();
		}
	}

	/*************/
	/** GAMEMODE **/
	/*************/
	void OnGameInit(GameMode gameMode)
	{
		foreach (Mission m in activeMissions)
		{
			// Only unfinished missions run during the game.
			if (m != null && !m.Completed)
			{
				m.enabled = true;
			}
		}
	}

	void OnGameReset()
	{
		// Progress is saved before Start runs again to refill the slots and fire the triggers.
		Save();
		Start();
	}

	void OnGameOver()
	{
		foreach (Mission m in activeMissions)
		{
			if (m)
			{
				m.enabled = false;
			}
		}
		Save();
	}

	/**********/
	/** SAVE **/
	/**********/

	public void Load()
	{
		// When loading is off, the in-memory state is kept.
		if (load == false) return;

		if (activeMissions != null) activeMissions.Clear();
		// Saved active entries are rebuilt from scratch; IDs missing from the current quest data
		// are dropped.
		activeMissions = new List<Mission>();
	
		MissionManager.Data data		= MissionManager.Data.Load();
		List<Mission.Data> missionData	= data.missions;
		List<Mission.Data> activeData 	= data.activeMissions;

		foreach ( Mission.Data missionDataIt in missionData )
		{
			Mission missionFound;
			// Saved entries whose ID no longer exists in the quest data are ignored.
			if(missionDictionary.TryGetValue(missionDataIt.ID, out missionFound))
			{
				missionFound.Restore(missionDataIt); // Restore data (progress, etc)
			}
		}
		// Active missions
		foreach ( Mission.Data missionDataIt in activeData )
		{
			Mission missionFound;
			if(missionDictionary.TryGetValue(missionDataIt.ID, out missionFound))
			{
				activeMissions.Add(missionFound);
			}
		}
	}

	public void Save()
	{
		Data.Save(GetMissionListData(), GetActiveMissionListData());
	}

	public void Clear()
	{
		Data.Clear();
	}

	List<Mission.Data> GetMissionListData()
	{
		List<Mission.Data> missions = new List<Mission.Data>();

		// Covers every loaded mission, active or not.
		foreach ( Mission mission in missionDictionary.Values )
		{
			missions.Add( mission.Save() );
		}

		return missions;
	}

	List<Mission.Data> GetActiveMissionListData()
	{
		List<Mission.Data> activeMissions = new List<Mission.Data>();

		if(this.activeMissions != null)
		{
			foreach ( Mission mission in this.activeMissions )
			{
				activeMissions.Add( mission.Save() );
			}
		}


		return activeMissions;
	}

	public object Serialize()
	{
		// Same snapshot that Save writes, but returned as an object instead.
		return new Data(GetMissionListData(), GetActiveMissionListData());
	}

	public void LoadFromJson(object sObj)
	{
		if (sObj != null)
		{
			// The cast throws if the object is not Data; only mission progress is restored, and
			// the active list is left as it is.
			Data data = (Data) sObj;
			RestoreMissions(data.missions);
		}
		else
		{
			Debug.LogError("LoadFromJson has an invalid Object: " + sObj);
		}
	}

	private void RestoreMissions(List<Mission.Data> lMissions)
	{
		if (lMissions != null && missionDictionary != null)
		{
			foreach ( Mission.Data missionDataIt in lMissions )
			{
				Mission missionFound;
				// Unknown IDs are skipped and the other missions keep their current state.
				if(missionDictionary.TryGetValue(missionDataIt.Id, out missionFound))
				{
					missionFound.Restore(missionDataIt); // Restore data (progress, etc)
				}
			}
		}
	}
}
