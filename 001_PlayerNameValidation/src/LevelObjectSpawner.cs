/*
 * Keeps a rolling queue of level objects spawned ahead of the player. While the game runs, each
 * frame asks the SpawnRule for a new object if the spawn window, queue size and shared per-frame
 * budget allow it, then despawns the oldest object once it is far enough behind the player.
 * Platform events move the allowed X window and the next spawn point. Floor changes switch the
 * component on or off and clear its state. Game-cycle events start and stop the per-frame work.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Utils;
using EC.Utils;

public class LevelObjectSpawner : MonoBehaviour
{
	#region Properties

	public LinkedList<ObjectSpawnItem> ObjectQueue
	{
		get { return m_pQueue; }
		set { m_pQueue = value; }
	}

	/// <summary>
	/// CurrentObject and FirstObject both return the queue head, which is the oldest spawn, or null
	/// when the queue is empty.
	/// </summary>
	private ObjectSpawnItem CurrentObject   { get { return ObjectQueue.First == null			? null : ObjectQueue.First.Value;      } }
	private ObjectSpawnItem NextObject      { get { return ObjectQueue.First.Next != null		? ObjectQueue.First.Next.Value : null; } }
	private ObjectSpawnItem FirstObject     { get { return ObjectQueue.First == null			? null : ObjectQueue.First.Value;      } }
	private ObjectSpawnItem LastObject      { get { return ObjectQueue.Last == null				? null : ObjectQueue.Last.Value;       } }

	/// <summary>
	/// These statics are shared by every spawner and form a global spawn budget. SpawnFrameCount
	/// counts spawns made during frame LastFrameCount. With MaxSpawnInFrame at 1, at most one
	/// object is created per frame across all spawners.
	/// </summary>
	public static Int32 SpawnFrameCount;
	public static Int32 MaxSpawnInFrame		= 1;
	public static Int32 LastFrameCount		= -999;

	#endregion

	[SerializeField]
	public int MaxQueueAmount = 5;

	[SerializeField]
	[Tooltip("Means we should follow the platform spawn event to check the possibility to create them")]
	private bool		IsPlarformDependent		= true;

	[SerializeField]
	private	bool		SpawnInTransitor		= true;

	[SerializeField]
	public SpawnRule	SpawnRule;

	[SerializeField]
	public ResolutionSwitchController.Quality m_MinQuality;
	[SerializeField]
	private int			m_SpawnAfterPlatformIndex;

	private MovementMotor		PlayerMotor;
	private bool				m_bGameIsRunning;
	private LinkedList<ObjectSpawnItem> m_pQueue = new LinkedList<ObjectSpawnItem>();
	private Vector3				m_vLastSpawnPoint = Vector3.zero;
	private Vector3				m_vLastPlatformPosition = Vector3.zero;
	private PlatformManager		m_pPlatformManager;
	private Vector3				m_vOffsetByPlatform;
	private Boolean				m_bSpawnEnabled;
	
	/// <summary>
	/// NaN means no spawn window is known yet, and HasSpawnArea refuses to spawn until both limits
	/// are real numbers.
	/// </summary>
	private Single				m_fMaxAllowedSpawnPositionX = Single.NaN;
	private Single				m_fMinAllowedSpawnPositionX = Single.NaN;
	/// <summary>
	/// The spawner's own Z is used as an X offset, shifting the window by the camera's depth.
	/// </summary>
	private Single				m_fCameraDistanceZ;

	#region Life cycle

	private void Awake()
	{
		// A spawner below its minimum quality destroys itself before subscribing to anything.
		// OnDestroy then removes handlers that were never added, which events allow.
		Int32 nCurrent = (int) Solmevio.Patterns.SingletonComponent<ResolutionSwitchController>.Instance.CurrentQuality;
		if (nCurrent < (int)m_MinQuality)
		{
			Destroy(this.gameObject);
			return;
		}

		this.PlayerMotor = GameManager.Player.MovementMotor;

		if (this.IsPlarformDependent)
		{
			PlatformManager.OnCreatePlatform += this.OnCreatePlatform;
		}

		GameCycle.OnGameInit		+= this.OnGameInit;
		GameCycle.OnGameReset		+= this.OnGameReset;
		GameCycle.OnGameOver		+= this.OnGameOver;
		GameCycle.OnGameModeChanged += this.OnGameModeChanged;
			

		PlatformManager.OnRebuildPlarforms += this.OnRebuildPlarforms;
		PlatformManager.OnPlatformStart += OnPlatformStart;
		TransitionPlatformPosition.OnCenterTriggerEnter += OnCenterTriggerEnter;

		this.m_fCameraDistanceZ = this.transform.position.z;
	}

	private void Start()
	{
		m_pPlatformManager = Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance;
	}

	private void Update()
	{
		if (!this.m_bGameIsRunning) return;

		// Create runs before Remove, so each frame can add at most one object and drop at most
		// one.
		if (this.ShouldCreate())
		{
			this.Create();
		}

		if (this.ShouldRemove())
		{
			this.Remove();
		}
	}

	private void OnDestroy()
	{
		if (this.IsPlarformDependent)
		{
			PlatformManager.OnCreatePlatform -= this.OnCreatePlatform;
		}

		GameCycle.OnGameInit		-= this.OnGameInit;
		GameCycle.OnGameReset		-= this.OnGameReset;
		GameCycle.OnGameOver		-= this.OnGameOver;
		GameCycle.OnGameModeChanged -= this.OnGameModeChanged;

		PlatformManager.OnRebuildPlarforms -= this.OnRebuildPlarforms;
		PlatformManager.OnPlatformStart -= OnPlatformStart;
		TransitionPlatformPosition.OnCenterTriggerEnter -= OnCenterTriggerEnter;
	}

	private void Clean()
	{
		this.m_fMaxAllowedSpawnPositionX	= Single.NaN;
		this.m_fMinAllowedSpawnPositionX	= Single.NaN;
		// Resets the next spawn point to the camera-depth offset at the origin and empties both
		// the pools and the queue.
		this.m_vLastSpawnPoint				= new Vector3(-this.m_fCameraDistanceZ, 0, 0);
			
		if (this.SpawnRule)
		{
			this.SpawnRule.DespawnAll();
		}

		this.ObjectQueue.Clear();
	}
	#endregion

	#region Build and Remove
	
	private Boolean HasSpawnArea()
	{
		return !Single.IsNaN(this.m_fMinAllowedSpawnPositionX) && !Single.IsNaN(this.m_fMaxAllowedSpawnPositionX);
	}

	private Boolean ShouldCreate()
	{
		if (!this.SpawnRule)
		{
			return false;
		}

		// The checks are ordered from cheapest to the rule's own CanSpawn. Passing
		// CanSpawnGlobally starts a new frame's count even if a later check fails.
		if (FloorTransition.GetTransitionState() == FloorTransition.TransitionState.Initialized) return false;

		if (!this.CanSpawnGlobally())	return false;
		if (!this.HasSpawnArea())		return false;
		if (this.ObjectQueue.Count		>= this.MaxQueueAmount) return false;
		if (!this.SpawnRule.CanSpawn(this.m_vLastSpawnPoint)) return false;
		// For example, with the window's max at 40 and the next point at 42, nothing spawns until
		// a newer platform raises the max.
		if (this.m_vLastSpawnPoint.x	> this.m_fMaxAllowedSpawnPositionX) return false;

		return true;
	}

	private Boolean IsVisible(GameObject pGameObject)
	{
		SpriteRenderer[] pRenderers    = pGameObject.GetComponentsInChildren<SpriteRenderer>(true);
		Bounds	pBounds = new Bounds(Vector3.zero, Vector3.zero);

		foreach (SpriteRenderer pRenderer in pRenderers)
		{
			if (pRenderer.isVisible)
			{
				return true;
			}
		}

		return false;
	}
	
	private Boolean ShouldRemove()
	{
		if (CurrentObject != null)
		{
			// The object counts as gone once its X, plus at least 30 or the rule's average bound
			// width, plus its depth from the camera, is still behind the player. For example, x 10
			// with width 20 gives 30, and a depth of 5 gives 35, so a player at 36 triggers
			// removal.
			Single fObjX    = CurrentObject.CachedTransform.position.x + Math.Max(30.0f, this.SpawnRule.AvarageBoundSize.x);
			Single fObjDist = CurrentObject.CachedTransform.position.z - GameplayCamera.Instance.cachedTransform.position.z;

			fObjX += fObjDist;

			if (fObjX < this.PlayerMotor.cachedTransform.position.x)
			{
				return true;
			}
		}

		return false;
	}

	private void Create()
	{
		Vector3 vSpawnPos = Vector3.zero;
		// Passing the tail lets the rule space the new object after it, and the rule advances
		// m_vLastSpawnPoint by ref. A null result is neither queued nor counted against the frame
		// budget.
		ObjectSpawnItem pSpawned = this.SpawnRule.Spawn(this.LastObject, ref this.m_vLastSpawnPoint);
		if (pSpawned != null)
		{
			this.ObjectQueue.AddLast(pSpawned);
			LevelObjectSpawner.SpawnFrameCount++;
		}
	}
	
	private void Remove()
	{
		if (this.ObjectQueue != null && this.FirstObject != null)
		{
			// Only reached when ShouldRemove saw a non-null head, so RemoveFirst is never called
			// on an empty list from Update.
			this.SpawnRule.Despawn(this.FirstObject.CachedGameObject);
		}

		this.ObjectQueue.RemoveFirst();
	}

	private void ActiveIfIsFloor()
	{
		if (!this.SpawnRule) return;

		// Keeps enabled in line with whether the rule's floor list contains the current floor, and
		// clears everything when switching off.
		Boolean bActive = this.SpawnRule.IsFloorType(FloorManager.CurrentFloor);
		if (this.enabled != bActive)
		{
			this.enabled = bActive;
			if (!bActive)
			{
				this.Clean();
			}
		}
	}
	#endregion

	#region Callbacks

	private void OnCenterTriggerEnter()
	{
		this.ActiveIfIsFloor();
	}

	private void OnPlatformStart()
	{
		this.GameCycle_OnGameLoaded();
	}

	private void OnCreatePlatform(GameObject pNewObject, PlatformPosition pNewPlatform)
	{
		if (!this.SpawnRule) return;

		// A platform qualifies only from m_SpawnAfterPlatformIndex onward. Transitor platforms
		// then qualify when SpawnInTransitor is set, and all others must match one of the rule's
		// floors.
		Boolean bSpawn = pNewPlatform.PlatformIndex >= this.m_SpawnAfterPlatformIndex;
		if (bSpawn)
		{
			if (pNewPlatform.CurrentSize == Platform.Size.Transitor && this.SpawnInTransitor)
			{
				bSpawn = true;
			}
			else
			{
				bSpawn = this.SpawnRule.IsFloorType(pNewPlatform.CurrentFloor);
			}
		}

		// Find the max allowed position, based on latest platform position + camera offset
		if (bSpawn)
		{
			// The window ends at the newest qualifying platform's end plus the camera offset.
			this.m_fMaxAllowedSpawnPositionX = pNewPlatform.WorldEnd().x + this.m_fCameraDistanceZ;

			// If is first activation, position the spawner one platform before current one, considering the camera offset
			if (!this.m_bSpawnEnabled)
			{
				// On the first qualifying platform after being disabled, spawning restarts at that
				// platform's start minus the offset.
				this.m_vLastSpawnPoint = new Vector3(pNewPlatform.WorldBegin().x - this.m_fCameraDistanceZ, 0, 0);
			}

			// Find the min allowed position, based on current floor first platform + camera offset
			Vector3? pPlatformPos = PlatformManager.GetFirstPlatform(this.m_vLastSpawnPoint, this.SpawnRule.FloorType, this.SpawnInTransitor);
			// If no platform of the rule's floor is found, the min stays NaN, since NaN minus
			// anything is NaN, and HasSpawnArea blocks spawning.
			this.m_vLastPlatformPosition = pPlatformPos.HasValue ? pPlatformPos.Value : this.m_vLastPlatformPosition;
			this.m_fMinAllowedSpawnPositionX = pPlatformPos.HasValue ? pPlatformPos.Value.x : Single.NaN;
			this.m_fMinAllowedSpawnPositionX -= this.m_fCameraDistanceZ;

			// If the spawner was disabled due to a floor change, don't spawn before the first platform of the current floor
			if (bSpawn != this.m_bSpawnEnabled && this.m_vLastSpawnPoint.x < this.m_fMinAllowedSpawnPositionX)
			{
				this.m_vLastSpawnPoint.x = this.m_fMinAllowedSpawnPositionX;
			}
		}

		// A non-qualifying platform clears the flag, so the next qualifying one is handled as a
		// first activation.
		this.m_bSpawnEnabled = bSpawn;
	}
	#endregion

	#region Game Cycle

	/// <summary>
	/// Handles platform start: resets the rule, re-evaluates the floor, initializes the rule's
	/// pools, which only happens once, and clears state. If still enabled, it replays every
	/// existing platform to rebuild the window.
	/// </summary>
	private void GameCycle_OnGameLoaded()
	{
		if (!this.SpawnRule) return;

		this.SpawnRule.Reset();
		
		this.enabled = true;
		this.ActiveIfIsFloor();

		if (this.SpawnRule)
		{
			this.SpawnRule.Initialize(this.gameObject, this);
		}

		this.Clean();
		
		if (this.enabled)
		{
			foreach(PlatformPosition item in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
			{
				this.OnCreatePlatform(item.cachedGameObject, item);
			}
			
			// Pre ativa objetos corretamente para preencher a tela no começo
			foreach(PlatformPosition item in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
			{
				// Calls Create directly, once per existing platform, to fill the screen at the
				// start. None of the ShouldCreate limits apply here.
				this.Create ();
			}
		}
	}

	private void OnGameInit(GameMode mode)
	{
		this.m_bGameIsRunning = true;
	}

	private void OnGameReset()
	{
		this.m_bGameIsRunning = false;
	}

	private void OnGameOver()
	{
		this.m_bGameIsRunning = false;
	}

	private void OnGameModeChanged(GameMode mode)
	{
	}

	private void OnRebuildPlarforms()
	{
		if (!this.SpawnRule) return;

		// Objects from another floor are despawned even if the component stays enabled.
		if (!this.SpawnRule.IsFloorType(FloorManager.CurrentFloor))
		{
			this.SpawnRule.DespawnAll();
		}

		ActiveIfIsFloor();
	}
	
	#endregion

	/// <summary>
	/// The first call in a new frame resets the counter and returns true. Later calls in that frame
	/// pass while fewer than MaxSpawnInFrame spawns were made, and Create does the counting.
	/// </summary>
	public Boolean CanSpawnGlobally()
	{
		if (Time.frameCount != LastFrameCount)
		{
			LastFrameCount  = Time.frameCount;
			SpawnFrameCount = 0;
			return true;
		}

		return (SpawnFrameCount < MaxSpawnInFrame);
	}
}
