/*
 * Builds the image collectables from the downloaded ImageCollectables JSON file. Each entry is
 * spawned from the wallpaper or picture pool, then the list is sorted and split by category, keyed
 * by ID, and given back its saved progress. In each game, only the first uncompleted wallpaper and
 * the first uncompleted picture are enabled. When a game ends, all collectables are disabled and
 * saved. After the results animation, a coroutine shows one popup for each completed collectable
 * the player has not yet been told about. Progress also goes through Serialize and LoadFromJson,
 * and the whole set reloads when that file finishes downloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solmevio.Spawnpool;
using Solmevio.Persistence;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.JSON;
using UnityEngine;

using TriggerEvent = Solmevio.Trigger.RenrenorTriggerEvent;
using TriggerManager = Solmevio.Trigger.RenrenorTriggerManager;

public class CollectableManager : SingletonComponent<CollectableManager>, IPlayerDataSave
{
	[SerializeField] private SpawnPool m_pWallpaperCollectablePool = null;
	[SerializeField] private SpawnPool m_pPictureCollectablePool = null;
	[SerializeField] private Transform m_pCollectablesRoot = null;
	
	private Dictionary<string, Collectable> collectableDictionary;
	
	private List<Collectable> allCollectables = null;
	private List<Collectable> allWallpapers = null;
	private List<Collectable> allPictures = null;
	
	/// <summary>
	/// When false, Load skips restoring from the local save. LoadFromJson does not check this flag.
	/// </summary>
	public bool load = true;


	// OnCollectable events
	public static event Action<Collectable, int> OnCollectableAlmostCompleted;
	public static event Action<Collectable> OnCollectableCompleted;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (m_pCollectablesRoot == null) { m_pCollectablesRoot = this.transform; }

		// Runs in Awake, so the ImageCollectables file must already be readable from
		// GameDataDownloader at that point.
		ReloadXML();
		
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameOver += OnGameEnd;
		GameCycle.OnGameReset += OnGameEnd;
		GameCycle.OnGameQuit += OnGameEnd;
		TriggerManager.AddEvent(GAME_TRIGGER.OnResultsAnimationEnded, (RenrenorTriggerEvent pEvent) => { 
			StartCoroutine(CheckCollectablesToNotify()); 
		});
		TriggerManager.AddEvent(GAME_TRIGGER.OnDataDownloadFinish, OnDataDownloadFinish);
	}
	
	protected void OnDestroy () {
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameOver -= OnGameEnd;
		GameCycle.OnGameReset -= OnGameEnd;
		GameCycle.OnGameQuit -= OnGameEnd;
		TriggerManager.RemoveEvent(this);
	}
	
	private List<Collectable> LoadCollectablesData () {
		List<Collectable> result = new List<Collectable>();
		
		string sJSON = GameDataDownloader.GetInstance().GetFile (GameDataDownloader.FILES.ImageCollectables);
		
		JsonObjectHelper pHelper = new JsonObjectHelper(sJSON);
		
		if (pHelper.IsInitialized())
		{
			foreach (Hashtable pHashtable in pHelper.ToArray())
			{
				// An entry that throws is logged and skipped, so one bad row does not stop the
				// rest from loading.
				try
				{
					Collectable pCollectable = null;

					// Only a type that converts to Picture uses the picture pool. Every other
					// result, including the Wallpaper default, spawns a WallpaperCollectable.
					if (RenrenorGeneralUtility.ConvertEnum(pHashtable["collectabletype"].ToString(), Collectable.Category.Wallpaper) != Collectable.Category.Picture)
					{
						pCollectable = m_pWallpaperCollectablePool.Spawn<WallpaperCollectable>();
					}
					else
					{
						pCollectable = m_pPictureCollectablePool.Spawn<PictureCollectable>();
					}

					if (pCollectable != null)
					{
						pCollectable.FromHashtable(pHashtable);
					
						pCollectable.transform.SetParent(m_pCollectablesRoot);
						pCollectable.gameObject.name = "[" + pCollectable.ID + "] " + pCollectable.GetType().ToString();
					
						result.Add(pCollectable);
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("[" + gameObject.name + "]:Invalid Collectable Data: " + e.Message);
				}
			}
		}
		
		return result;
	}
	
	private IEnumerator CheckCollectablesToNotify () {
		// Nothing is shown if no data has been loaded.
		if (allCollectables == null) { yield break; }
		
		bool bWait = false;
		
		// Each pass waits a frame, and another one if no tutorial is running. The loop repeats
		// while a tutorial runs or while the current popup is not a ResultsNormalPopup.
		do {
			// wait until tutorial is not playing
			bWait = false; 
			yield return null;
			if (!Tutorial.IsRunning()) { yield return null; }
			if (Tutorial.IsRunning()) {
				bWait = true;
			}
			// wait until ResutsNormalPopup is open 
			if (!bWait) {
				if (!(UIPopupManager.GetInstance().GetCurrentPopup() is ResultsNormalPopup)) {
					bWait = true;
				}
				else {
					bWait = false;
				}
			}
		}
		while(bWait);
		
		bool bUnlockedCollectable = false;
		
		int i = 0;		
		NewCollectablePopup pNewCollectablePopup;
		// Shows one popup at a time. It opens the popup, waits until it reports open, marks the
		// collectable Notified, and waits until the popup is inactive before moving on. If no
		// popup is returned, the collectable stays unnotified and is shown next time.
		while (i < allCollectables.Count)
		{
			Collectable pCollectable = allCollectables[i];
			
			bool bShow = pCollectable != null && pCollectable.Completed && !pCollectable.Notified ;
			if (bShow) {
				pNewCollectablePopup = UIPopupManager.GetPopup<NewCollectablePopup>(false);
				if (pNewCollectablePopup != null)
				{
					bUnlockedCollectable = true;
					pNewCollectablePopup.SetData(pCollectable.LocalizedTitle,pCollectable.LocalizedDescription);
					pNewCollectablePopup.Open();
					yield return new WaitUntil(()=>{return pNewCollectablePopup.IsOpen();});
					
					pCollectable.Notified = true;
					yield return new WaitUntil(()=>{return !pNewCollectablePopup.isActiveAndEnabled;});
				}
			}
			
			i++;
		}
		
		// The list popup opens only if at least one new-collectable popup was shown.
		if (bUnlockedCollectable)
		{
			UIPopupManager.OpenPopup<CollectablesListPopup>();
		}
	}
	
	/// <summary>
	/// Uses the same test as the notify coroutine, so it is true exactly when that coroutine would
	/// show something.
	/// </summary>
	public bool HasNewCollectables ()
	{
		if (allCollectables != null)
		{
			for (int i = 0; i < allCollectables.Count; i++)
			{
				Collectable pCollectable = allCollectables[i];
				if (pCollectable != null && pCollectable.Completed && !pCollectable.Notified)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public static List<Collectable> AllCollectables
	{
		get
		{
			// With no instance it returns a new empty list, so callers can always iterate the
			// result.
			if (Instance == null) { return new List<Collectable>(); }
			return Instance.allCollectables; 
		}
	}
	
	public static List<Collectable> Collectables(Collectable.Category type)
	{
		if (Instance == null) { return new List<Collectable>(); }
		return Instance.allCollectables.FindAll(c => c.Type == type);
	}
	
	/// <summary>
	/// Fires the event first and then picks the next active collectable for that category. Any type
	/// other than Picture refreshes the wallpaper list.
	/// </summary>
	public static void OnCompleted (Collectable collectable)
	{
		if (Instance == null) { return; }
		
		if (OnCollectableCompleted != null) {
			OnCollectableCompleted(collectable);
		}
		
		if (collectable.Type == Collectable.Category.Picture)
		{
			Instance.UpdatePicturesList ();
		}
		else
		{
			Instance.UpdateWallpapersList ();
		}
	}
	
	public static void OnAlmostCompleted (Collectable collectable, int remaining) {
		if (Instance == null) { return; }
		
		if (OnCollectableAlmostCompleted != null) {
			OnCollectableAlmostCompleted(collectable,remaining);
		}
	}
	
	private void OnGameInit (GameMode eGameMode) {
		UpdatePicturesList ();
		UpdateWallpapersList ();
	}
	
	/// <summary>
	/// Disables every picture, then enables the first non-null uncompleted one in sorted order, so
	/// at most one is active. For example, with [done, open, open] only the second is enabled.
	/// </summary>
	private void UpdatePicturesList ()
	{
		allPictures.ForEach(c=>{c.enabled = false;});
		foreach (Collectable pPictureCollectable in allPictures)
		{
			if (pPictureCollectable != null)
			{
				if (pPictureCollectable.Completed)
				{
					continue;
				}				
				
				pPictureCollectable.enabled = true;
				break;
			}			
		}
	}
	
	private void UpdateWallpapersList ()
	{
		allWallpapers.ForEach(c=>{c.enabled = false;});
		foreach (Collectable pWallpaperCollectable in allWallpapers)
		{
			if (pWallpaperCollectable != null)
			{
				if (pWallpaperCollectable.Completed)
				{
					continue;
				}
				
				pWallpaperCollectable.enabled = true;
				break;
			}			
		}
	}
	
	/// <summary>
	/// Handles game over, reset and quit alike.
	/// </summary>
	private void OnGameEnd () {
		foreach (Collectable pCollectable in allCollectables) {
			if (pCollectable != null) {
				pCollectable.enabled = false;
			}
		}
		
		Save();
	}
	
	/// <summary>
	/// Sorting happens before the split, so both category lists keep the sorted order that the
	/// update methods rely on. Everything starts disabled until OnGameInit picks the active ones.
	/// </summary>
	protected void ReloadXML (){
		allCollectables = LoadCollectablesData();
		allCollectables.Sort();
		allWallpapers = allCollectables.Where(c => c.Type == Collectable.Category.Wallpaper).ToList();
		allPictures = allCollectables.Where(c => c.Type == Collectable.Category.Picture).ToList();
		
		allCollectables.ForEach(c=>{c.enabled = false;});
		
		// ToDictionary throws an ArgumentException if two entries share an ID.
		collectableDictionary = allCollectables.ToDictionary(collectable => collectable.ID, collectable => collectable);
		Load ();
	}


	public void Load () {
		if(!load) return;
		
		List<Collectable.Data> datas = Data.Load().collectables;
		
		foreach (var data in datas) {
			Collectable pCollectable;
			// Saved entries whose ID is not among the loaded collectables are ignored.
			if (collectableDictionary.TryGetValue(data.ID, out pCollectable))
			{
				pCollectable.Restore(data);
			}
		}
	}
	
	public void Save () 
	{
		Data.Save (GetListSaveData());
	}

	public void Clear () 
	{
		Data.Clear ();
	}

	/// <summary>
	/// Built from the dictionary, so each ID is written once.
	/// </summary>
	private List<Collectable.Data> GetListSaveData () 
	{
		List<Collectable.Data> listCollectableData = new List<Collectable.Data>();
		
		foreach (var collectable in collectableDictionary.Values) {
			listCollectableData.Add(collectable.Save ());
		}
		return listCollectableData;
	}

	public object Serialize()
	{
		return new Data(GetListSaveData());
	}
	
	/// <summary>
	/// Unlike Load, this skips null entries and entries with an empty ID. A null argument, or a
	/// call before the dictionary is built, only logs an error.
	/// </summary>
	public void LoadFromJson (object sObj) {
		if (sObj != null && collectableDictionary != null) {
			Data data = (Data) sObj; 	
			// Restores from the cast argument.
			List<Collectable.Data> datas = data.collectables;	
			
			foreach (var collectableData in datas) {
				if (collectableData != null && !string.IsNullOrEmpty(collectableData.ID))
				{
					Collectable pCollectable;
					if (collectableDictionary.TryGetValue(collectableData.ID, out pCollectable))
					{
						pCollectable.Restore(collectableData);
					}
				}
			}
		}else {
			Debug.LogError("LoadFromJson has an invalid Object: "+sObj);
		}
	}

	protected void OnDataDownloadFinish(RenrenorTriggerEvent pEvent)
	{
		GameDataDownloader.FILES eFiles = pEvent.GetParam<GameDataDownloader.FILES>(0);
		// Only the ImageCollectables file causes a reload.
		if (eFiles == GameDataDownloader.FILES.ImageCollectables)
		{
			ReloadXML();
		}
	}
	
	[Serializable]
	public class Data : PersistentData {	
		public static String fileName = "Collectables";
		
		public List<Collectable.Data> collectables;

		public Data() : base (fileName) {
			collectables = new List<Collectable.Data>();
		}
		
		public Data(List<Collectable.Data> collectables) : base (fileName) {
			this.collectables = collectables;
		}
		
		public void Save () {
			this.Write ();
		}

		/// <summary>
		/// If the read returns null, an empty Data comes back, so callers always get a non-null
		/// list.
		/// </summary>
		public static CollectableManager.Data Load () 
		{	
			CollectableManager.Data data = new CollectableManager.Data().Read<CollectableManager.Data>();
			if (data == null) {
				return new CollectableManager.Data();
			}
			return data;
		}
		
		public static void Save (List<Collectable.Data> collectables) 
		{
			new CollectableManager.Data(collectables).Write();
		}

		public static void Clear () 
		{
			new CollectableManager.Data().DeleteXML ();
		}
	}	
}
