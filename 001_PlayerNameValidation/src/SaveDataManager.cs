/*
 * Gathers the save data of the game's persistent managers into one Data object and spreads saving,
 * loading and clearing across them. Save takes a snapshot of every manager, lets OnPreDataSave
 * listeners see it, and then has each part write itself. Load reads a JSON string of the same
 * shape back into the managers. LoadSerializedData instead makes each manager read its own stored
 * data.
 */
using UnityEngine;

using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Trigger;

public class SaveDataManager {

	public static void LoadSerializedData () {
		// The flag is set first because ResourceLogManager's Load returns at once while its flag
		// is false.
		SingletonComponent<Profile>.Instance.load 		= true;
		SingletonComponent<Profile>.Instance.Load();
		SingletonComponent<CollectableManager>.Instance.load 	= true;
		SingletonComponent<CollectableManager>.Instance.Load();
		SingletonComponent<Wallet>.Instance.load 		= true;
		SingletonComponent<Wallet>.Instance.Load();
		SingletonComponent<MissionManager>.Instance.load 	= true;
		SingletonComponent<MissionManager>.Instance.Load();
		SingletonComponent<ResourceLogManager>.Instance.load 	= true;
		SingletonComponent<ResourceLogManager>.Instance.Load();
	}

	/// <summary>
	/// The fields must stay serializable by JsonUtility, since Serialize and Load(string) both go
	/// through it.
	/// </summary>
	public class Data {
		public WalletData wallet;
		public CollectableManager.Data collectable;
		public MissionManager.Data mission;
		public ProfileData profile;
		public PowerupData.JsonSerializer powerup;
		public ResourceLogData resourceLog;
		public DeviceData device;
	}

	static Data GetSerializedData() {
		Data data = new Data();

		data.wallet = (WalletData) SingletonComponent<Wallet>.Instance.Serialize();
		data.collectable = (CollectableManager.Data) SingletonComponent<CollectableManager>.Instance.Serialize();
		data.mission = (MissionManager.Data) SingletonComponent<MissionManager>.Instance.Serialize();
		data.profile = (ProfileData) SingletonComponent<Profile>.Instance.Serialize();
		data.powerup = (PowerupData.JsonSerializer)SingletonClass<PowerupDataManager>.Instance.Serialize();
		data.resourceLog = (ResourceLogData) SingletonComponent<ResourceLogManager>.Instance.Serialize();
		data.device = (DeviceData)SingletonComponent<DeviceDataManager>.Instance.Serialize();

		return data;
	}

	public static void StaticDeleteCurrentSave () {
		// Deletes every PlayerPrefs key, then resets the data held in memory.
		PlayerPrefs.DeleteAll();
		Clear();
	}

	public static string Serialize() {
		return JsonUtility.ToJson( GetSerializedData());
	}

	public static void Save() {
		Data data = GetSerializedData();

		// Listeners receive the same object whose parts are saved next, so any change they make is
		// written.
		RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPreDataSave, new System.Object[] { data});

		data.wallet.Save();
		data.collectable.Save();
		data.mission.Save();
		data.profile.Save();
		data.powerup.Save();
		data.resourceLog.Save();
	}

	public static void Load( string sJsonData) {
		Data	pDataObj = JsonUtility.FromJson<Data>( sJsonData);
		// A null parse result leaves all managers unchanged.
		if ( pDataObj == null) {
			return;
		}
		Load( pDataObj);
	}

	public static void Load( Data pSaveData) {
		// PowerupDataManager and ResourceLogManager ignore a null part and keep their current
		// data.
		SingletonComponent<Wallet>.Instance.LoadFromJson( pSaveData.wallet);
		SingletonComponent<CollectableManager>.Instance.LoadFromJson( pSaveData.collectable);
		SingletonComponent<MissionManager>.Instance.LoadFromJson( pSaveData.mission);
		SingletonComponent<Profile>.Instance.LoadFromJson( pSaveData.profile);
		SingletonClass<PowerupDataManager>.Instance.LoadFromJson( pSaveData.powerup);
		SingletonComponent<ResourceLogManager>.Instance.LoadFromJson( pSaveData.resourceLog);
	}

	public static void Clear() {
		SingletonComponent<Wallet>.Instance.Clear();
		SingletonComponent<CollectableManager>.Instance.Clear();
		SingletonComponent<MissionManager>.Instance.Clear();
		SingletonComponent<Profile>.Instance.Clear();
		// Only powerups with loaded definitions have their levels and quantities reset to zero.
		SingletonClass<PowerupDataManager>.Instance.Clear();
		SingletonComponent<ResourceLogManager>.Instance.Clear();
	}
}
