/*
 * Pools interaction objects by name. During Awake each serialized entry gets its own spawn pool
 * parented under this object, and a name-keyed dictionary is built from the same list. Static
 * Spawn looks an entry up and draws from its pool, while Despawn only deactivates the object.
 * Outside play mode, lookups scan the list instead of the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Spawnpool;

public class PlatformObjectManager : Solmevio.Patterns.SingletonComponent<PlatformObjectManager> {
	
	[SerializeField]
	private List<InteractionObject> interactionObjectList;
	
	[System.Serializable]
	public class InteractionObject
	{
		public string Name;
		public PlatformInteractionObject	 Prefab;
		public int	 PoolSize;

		private SpawnPool			m_pSpawnPool;
		
		public InteractionObject(string eType, PlatformInteractionObject pPrefab, int iPoolSize)
		{
			Name 		= eType;
			Prefab 		= pPrefab;
			PoolSize 	= iPoolSize;
		}

		public SpawnPool SpawnPool
		{
			get{ return m_pSpawnPool; }
			set{ m_pSpawnPool = value; }
		}

		/// <summary>
		/// Logs and returns with no pool when the prefab's cached object is null. Otherwise it
		/// creates a pool named Name + "_Pool" with PoolSize entries.
		/// </summary>
		public void InitPool(Transform pParent)
		{
			if(Prefab.cachedGameObject == null)
			{
				Debug.LogError("Null prefab! Name["+this.Name+"] Please add it!");
				return;
			}
			
			this.m_pSpawnPool = SpawnPool.Create(Prefab.cachedGameObject, this.Name+"_Pool", true, this.PoolSize, -1);
			this.m_pSpawnPool.transform.SetParent(pParent);
		}
	}
	
	private MovementMotor playerMotor;

	private Dictionary<string, InteractionObject>	interactionDictionary;

	public Dictionary<string, InteractionObject> Interactionictionary
	{
		get{ 
			// Built lazily on first read, so lookups also work before Awake has run.
			if(interactionDictionary == null)
				CacheInteractionObjects();
			return interactionDictionary; 
		}
		set{ interactionDictionary = value; }
	}

	public List<InteractionObject> InteractionObjectList
	{
		get{ return interactionObjectList; }
		set{ interactionObjectList = value; }
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		LevelManager.OnLevelUpdated += OnLevelUpdated;
		CacheInteractionObjects();

		playerMotor = GameManager.Player.MovementMotor;

		Transform pParent = this.transform;
		for(int i=0;i<this.interactionObjectList.Count;i++)
			interactionObjectList[i].InitPool(pParent);
	}

	private void Start()
	{
	}

	void OnDestroy()
	{
		LevelManager.OnLevelUpdated -= OnLevelUpdated;
	}
	
	private void CacheInteractionObjects()
	{
		interactionDictionary = new Dictionary<string, InteractionObject>();

		foreach(InteractionObject pInteraction in this.InteractionObjectList)
		{
			// A duplicate name is logged, and Dictionary.Add then throws ArgumentException, which
			// ends the cache build at that entry.
			if(interactionDictionary.ContainsKey(pInteraction.Name))
				Debug.LogError("Already contains ["+pInteraction.Name+"]");

			interactionDictionary.Add(pInteraction.Name, pInteraction);
		}
	}

	public PlatformInteractionObject _GetPrefab(string sName)
	{
		// In edit mode the list is scanned directly. In play mode a missing name is logged and the
		// indexer then throws KeyNotFoundException.
		if(!Application.isPlaying)
		{
			foreach(InteractionObject p in this.InteractionObjectList)
			{
				if(p.Name == sName)
					return p.Prefab;
			}

			Debug.LogError("Does not contains type["+sName+"]");
			return Interactionictionary[sName].Prefab;
		}

		if(!Interactionictionary.ContainsKey(sName))
			Debug.LogError("Does not contains type["+sName+"]");

		return Interactionictionary[sName].Prefab;
	}

	public InteractionObject GetInteractionObject(string sName)
	{
		if(!Application.isPlaying)
		{
			foreach(InteractionObject p in this.InteractionObjectList)
			{
				if(p.Name == sName)
					return p;
			}

			return null;
		}

		if(!Interactionictionary.ContainsKey(sName))
		{
			Debug.LogError("Does not contains type["+sName+"]");
			return null;
		}
		
		return Interactionictionary[sName];
	}

	/// <summary>
	/// Always scans the list, in and out of play mode; returns null when no entry has that name.
	/// </summary>
	public InteractionObject GetObjectInteraction(string pObject)
	{
		foreach(InteractionObject pInteraction in InteractionObjectList)
		{
			if(pInteraction.Name == pObject)
				return pInteraction;
		}

		return null;
	}

	public static PlatformInteractionObject GetPrefab(string sName)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformObjectManager>.Instance == null)
			return null;

		return Solmevio.Patterns.SingletonComponent<PlatformObjectManager>.Instance._GetPrefab(sName);
	}

	/// <summary>
	/// Needs a live instance; returns null for an unknown name.
	/// </summary>
	public static PlatformInteractionObject Spawn(string sName, Vector3 vPosition, Transform pParent)
	{
		InteractionObject pObject = Solmevio.Patterns.SingletonComponent<PlatformObjectManager>.Instance.GetInteractionObject(sName);

		if(pObject != null)
		{
			if(pObject.SpawnPool == null)
			{
				Debug.LogError("No pool found for obstacle with name["+sName+"]");
			}

			return pObject.SpawnPool.Spawn<PlatformInteractionObject>(vPosition, null, pParent);
		}

		return null;
	}
	
	public static void Despawn(PlatformInteractionObject pObj)
	{
		// Only deactivates the object; no pool method is called here.
		pObj.cachedGameObject.SetActive(false);
	}

	private void OnLevelUpdated(LevelData level)
	{
	}
}
