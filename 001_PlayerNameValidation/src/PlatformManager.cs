/*
 * Keeps a rolling queue of spawned platform pieces in front of the player. RebuildPlatforms
 * empties the queue and spawns a first piece, at the old front piece's position moved to the
 * player's x or else at initialPlatform. It then asks the current selector for up to four more
 * pieces. While a game runs, Update appends a selector piece whenever the queue is below its cap,
 * and pops the front piece once the player is more than 15 units past its world end. A popped
 * piece is held in oldPlatform and despawned only on the next removal or on Clean, so
 * PlatformToBeDestroyed can still reach it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solmevio.Spawnpool;
using static Platform;

public class PlatformManager : Solmevio.Patterns.SingletonComponent<PlatformManager>
{
	/// <summary>
	/// Ordered by spawn: Create appends at Last and Remove pops First, so every position query
	/// below walks pieces from oldest to newest.
	/// </summary>
	private LinkedList<PlatformPosition> m_pPlatformList = new LinkedList<PlatformPosition>();
	public LinkedList<PlatformPosition> PlatformList
	{
		get{ return m_pPlatformList; }
		set{ m_pPlatformList = value; }
	}
	public	GameObject initialPlatform;
	public	GameObject defaultPlatform;
	
	private PlatformSelector m_Selector;
	protected PlatformSelector Selector
	{
		get{ return m_Selector; }
		set{ m_Selector = value; }
	}

	public Collider spawnArea;

	/// <summary>
	/// The second entry in the queue; null when the queue holds fewer than two pieces.
	/// </summary>
	private PlatformPosition nextPlatform
	{
		get
		{
			if(PlatformList == null || PlatformList.First == null)
				return null;

			return (PlatformList.First.Next != null) ? PlatformList.First.Next.Value : null;
		}
	}
	
	private PlatformPosition firstPlatform
	{
		get
		{
			if(PlatformList == null)
				return null;
			
			PlatformPosition pFirst = (PlatformList.First != null) ? PlatformList.First.Value : null;

			return pFirst;
		}
	}
	
	private PlatformPosition lastPlatform
	{
		get
		{
			if(PlatformList == null)
				return null;

			return (PlatformList.Last != null) ? PlatformList.Last.Value : null;
		}
	}

	/// <summary>
	/// With no instance, a fresh empty list is returned so callers can enumerate without a null
	/// check; anything added to it is lost.
	/// </summary>
	public static LinkedList<PlatformPosition> PlatformQueue
	{
		get
		{
			if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
				return new LinkedList<PlatformPosition>();
			
			return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList;
		}
	}
	
	public static PlatformPosition PlatformToBeDestroyed
	{
		get
		{
			if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
				return null;
			
			return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.oldPlatform;
		}
	}
	
	public static PlatformPosition NextPlatform
	{
		get
		{
			if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
				return null;
			
			return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.nextPlatform;
		}
	}

	/// <summary>
	/// Returns the entry that follows pPlatformBefore, and wraps to the first entry when it is the
	/// last or not queued. Example: for queue A, B, C, passing B gives C, and passing C or an
	/// unknown piece gives A.
	/// </summary>
	public PlatformPosition GetNextPlatform(PlatformPosition pPlatformBefore)
	{
		bool bnexttrue = false;
		foreach(PlatformPosition pNext in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
		{
			if(bnexttrue)
				return pNext;
			
			if(pPlatformBefore == pNext)
				bnexttrue = true;
		}
		
		return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.firstPlatform;
	}

	/// <summary>
	/// The fallback box is centred at (0, 5, 0) with zero width and depth and a height of 10, so it
	/// spans y 0 to 10 on the x = 0, z = 0 line. It is used when there is no manager, no spawn
	/// area, or the area's own object is inactive.
	/// </summary>
	public static Bounds SpawnBounds
	{
		get
		{
			if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null || Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.spawnArea == null || !Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.spawnArea.gameObject.activeSelf)
				return new Bounds(new Vector3(0, 5, 0), new Vector3(0, 10, 0));
	
			return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.spawnArea.bounds;
		}
	}

	public PlatformPrefabManager PlatformPrefabManager;
	public PlatformThemeManager m_PlatformTheme;
	public GameFrindDistancController m_FriendDistanceControll;
	public static GameFrindDistancController FriendDistanceController
	{
		get{
			return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.m_FriendDistanceControll;
		}
	}
	
	/// <summary>
	/// m_eLastsize, m_eLastMod and m_eLastPosition are written by RebuildPlatforms when it places
	/// the first piece.
	/// </summary>
	public Platform.Size m_eLastsize;
	public bool m_bModHasChanged = false;
	public Platform.Floor m_eLastMod = Platform.Floor.None;

	public Platform.Position m_eLastPosition = Platform.Position.Far;
	private GameMode m_eCurrentGameMode;
	public GameMode CurrentGameMode
	{
		get{ return m_eCurrentGameMode; }
		set{ m_eCurrentGameMode = value; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The motor is cached once here, so GameManager.Player must already exist at Awake; every
		// rebuild and every removal check reads it.
		playerMotor = GameManager.Player.MovementMotor;
		
		LevelManager.OnLevelUpdated += OnLevelUpdated;
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;
		GameCycle.OnGameOver += OnGameOver;
		GameCycle.OnGameModeChanged += OnGameModeChanged;

		// Delay using awake in order to allow others to initialize (GameManager OnEnable).
		GameManager.OnStart += OnStartGameManager;
	}
	
	private void Start()
	{	
	}

	/// <summary>
	/// Count of extra Create calls after the first piece of a rebuild, giving five queued pieces
	/// when every call spawns one.
	/// </summary>
	private const int DIFFERENT_LEVEL_NUMBER = 4;

	public void RebuildPlatforms()
	{
		// clear theme
		Solmevio.Patterns.SingletonComponent<PlatformThemeManager>.Instance.ReInitialize();
		
		// Remove all old platforms to prepare for new one
		// Extract last position to prepare for new one
		Vector3 vLastPos = Vector3.zero;
		if(PlatformList != null && PlatformList.Count > 0 && firstPlatform != null)
		{
			vLastPos = firstPlatform.transform.position;
			foreach(PlatformPosition pClean in PlatformList)
			{
				if(pClean != null && pClean != initialPlatform)
					PlatformPrefabManager.Despawn(pClean);
			}
			PlatformList.Clear();
			
			// Only x is replaced, so the new first piece keeps the old front piece's y and z while
			// lining up with the player.
			vLastPos.x = playerMotor.cachedTransform.position.x;
		}
		else
		{
			vLastPos = initialPlatform.transform.position;
		}
		
		// initialPlatform is hidden only after its position may have been read above; the despawn
		// loops skip it so it is reused rather than pooled.
		initialPlatform.SetActive(false);
		
		PlatformList = new LinkedList<PlatformPosition>();
		Platform.Position eP = Platform.Position.Far;

		PlatformPosition pPP = Selector.FirstPlatform();

		PlatformPosition pPlatform = PlatformPrefabManager.Spawn(pPP.PlatformName, 
		                                                         vLastPos, 
		                                                         null);
			
		pPlatform.Position = eP;
		pPlatform.m_IgnoreSpots = pPP.m_IgnoreSpots;

		// The third argument is true here and false in Create, which tells the rebuild's first
		// piece apart from later pieces.
		pPlatform.Created(FloorManager.CurrentFloor, m_bModHasChanged, true);
		m_eLastMod = FloorManager.CurrentFloor;
		m_eLastPosition = eP;
		m_eLastsize = Platform.Size.Normal;

		AddPlatform(pPlatform);
		
		// The player is placed only after the piece is queued and the OnCreatePlatform handlers
		// have run.
		pPlatform.SetPlayerPosition(playerMotor.cachedTransform);
		
		for(int i=0;i<DIFFERENT_LEVEL_NUMBER;i++)
			Create();
		
		if(OnRebuildPlarforms != null)
			OnRebuildPlarforms();
	}

	/// <summary>
	/// At most one piece is added and one removed per frame, so a refill after a rebuild or a cap
	/// change spreads over several frames.
	/// </summary>
	void Update()
	{
		if(!m_bGameRunning) return;
		
		if(ShouldCreate())
			Create();
		
		if(ShouldRemove())
			Remove();
	}

	void OnDestroy()
	{
		LevelManager.OnLevelUpdated -= OnLevelUpdated;
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameReset -= OnGameReset;
		GameCycle.OnGameOver -= OnGameOver;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
		GameManager.OnStart -= OnStartGameManager;
	}

	public static bool HasPlatformName(string sName)
	{
		return (Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance != null && Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformPrefabManager.PlatformPrefabConfigDictionary.ContainsKey(sName));
	}

	public static PlatformPosition GetPlatformByName(string sName)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return null;
		
		return Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformPrefabManager.GetPlatformByname(sName);
	}

	public static PlatformPosition GetNearestPlatform(Vector3 vStartPos)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return null;

		PlatformPosition pNear = null;
		// The pNear == null test takes the first piece even if it is 9999 or more away, so any
		// non-empty queue returns a piece.
		float fDis = 9999;

		foreach(PlatformPosition pPlatform in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
		{
			float fDistance = Vector3.Distance(vStartPos, pPlatform.cachedTransform.position);

			if(pNear == null || (fDistance < fDis))
			{
				pNear = pPlatform;
				fDis = fDistance;
			}
		}
		return pNear;
	}

	/// <summary>
	/// Walks from the newest piece back and returns the position of the first one that is not a
	/// transitor and matches one of the floors, or null. ElementAt walks the linked list on each
	/// call.
	/// </summary>
	public static Vector3? GetLastPlatform(Platform.Floor[] eFloor)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return null;
			
		for(int i=Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList.Count-1;i>=0;i--)
		{
			PlatformPosition pPlatform = Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList.ElementAt(i);
			if(pPlatform && pPlatform.CurrentSize != Platform.Size.Transitor && pPlatform.IsMod(eFloor))
				return pPlatform.cachedTransform.position;
		}
		
		return null;
	}

	/// <summary>
	/// Returns the first piece in spawn order whose x is at or beyond vStartPos.x and that
	/// qualifies; null when none does.
	/// </summary>
	public static Vector3? GetFirstPlatform(Vector3 vStartPos, Platform.Floor[] eFloor, bool bSpawnInTransitor)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return null;

		foreach(PlatformPosition pPlatform in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
		{
			// With bSpawnInTransitor set, a transitor counts whatever its floor; otherwise by its
			// floor, like the others.
			if(
				pPlatform.cachedTransform.position.x >= vStartPos.x
			   &&
			   (
					(pPlatform.CurrentSize == Platform.Size.Transitor && bSpawnInTransitor)
				||
					pPlatform.IsMod(eFloor)
				)
			  )
				return pPlatform.transform.position;
		}

		return null;
	}

	/// <summary>
	/// The start is the first piece on eFloor whose x is strictly below vStartPos.x, and the end is
	/// the last later piece on eFloor, whatever its x. Example: pieces on that floor at x 0, 10 and
	/// 20 with a start x of 15 give {0, 20}. The result is null when no such piece lies behind the
	/// start.
	/// </summary>
	public static float[] GetPlatformRange(Vector3 vStartPos, Platform.Floor eFloor)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return null;

		PlatformPosition pStart = null;
		PlatformPosition pEnd = null;
	
		foreach(PlatformPosition pPlatform in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
		{
			if(pStart == null)
			{
				if(vStartPos.x > pPlatform.cachedTransform.position.x && pPlatform.CurrentFloor == eFloor)
				{
					pStart = pPlatform;
					pEnd = pPlatform;
				}
			}
			else if(pPlatform.CurrentFloor == eFloor)
				pEnd = pPlatform;
		}

		if(pStart != null && pEnd != null)
			return new float[2]{pStart.transform.position.x, pEnd.transform.position.x};

		return null;
	}

	/// <summary>
	/// Returns the floor of the first piece lying beyond vPos.x. It returns Default with no manager
	/// and None when vPos is past every piece.
	/// </summary>
	public static Platform.Floor GetRelativePosition(Vector3 vPos)
	{
		if(Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance == null)
			return Platform.Floor.Default;

		foreach(PlatformPosition pPlatform in Solmevio.Patterns.SingletonComponent<PlatformManager>.Instance.PlatformList)
		{
			if(vPos.x < pPlatform.cachedTransform.position.x)
				return pPlatform.CurrentFloor;
		}

		return Platform.Floor.None;
	}

	/// <summary>
	/// The piece is appended before OnCreatePlatform fires, so handlers already find it in the
	/// queue.
	/// </summary>
	private void AddPlatform(PlatformPosition pNewplatform)
	{
		PlatformList.AddLast(pNewplatform);
		
		if(OnCreatePlatform != null)
			OnCreatePlatform(pNewplatform.cachedGameObject, pNewplatform);
	}

	private void RemoveFirstPlatform()
	{
		PlatformList.RemoveFirst();
	}

	/// <summary>
	/// Unlike RebuildPlatforms, this also despawns the held oldPlatform and clears it.
	/// </summary>
	private void Clean()
	{
		// clean up
		foreach(PlatformPosition pClean in PlatformList)
		{
			if(pClean != null && pClean != initialPlatform)
				PlatformPrefabManager.Despawn(pClean);
		}

		PlatformList.Clear();


		if(oldPlatform != null && oldPlatform != initialPlatform)
			PlatformPrefabManager.Despawn(oldPlatform);

		oldPlatform = null;
	}

	/// <summary>
	/// No piece is created while a floor transition is in its Initialized state. Otherwise the cap
	/// is 10 queued pieces for a continuous theme and 5 for any other.
	/// </summary>
	private bool ShouldCreate()
	{
		if(FloorTransition.GetTransitionState() == FloorTransition.TransitionState.Initialized)
			return false;

		return (Selector.HasNext() && PlatformList.Count < ((Solmevio.Patterns.SingletonComponent<PlatformThemeManager>.Instance.IsContinous())? 10 : 5));
	}

	private bool ShouldRemove()
	{
		// Expects at least one queued piece. Example: a world end at x 40 with the player at x 56
		// gives 40 + 15 - 56 = -1, so the front piece goes.
		float fDistance = (firstPlatform.WorldEnd().x + 15.0f - playerMotor.cachedTransform.position.x);
		
		return (fDistance < 0);
	}
	
	private void Create()
	{
		Platform.Position ePlatformPosition;
		Vector3 vPosition;

		// The floor is read before the selector runs, so the new piece is created with the floor
		// current at call time.
		Platform.Floor eFloor = FloorManager.CurrentFloor;
		
		// The selector derives position and side from the newest queued piece; a null result means
		// nothing is spawned on this call.
		PlatformPosition pRandom = Selector.NextPlatform(lastPlatform, out vPosition, out ePlatformPosition, this);

		if(pRandom != null)
		{
			PlatformPosition pPlatform = (PlatformPosition) PlatformPrefabManager.Spawn(pRandom.PlatformName, vPosition, null);
				
			pPlatform.Position = ePlatformPosition;
			pPlatform.m_IgnoreSpots = pRandom.m_IgnoreSpots;

			pPlatform.Created(eFloor, m_bModHasChanged, false);

			AddPlatform(pPlatform);
		}
	}

	/// <summary>
	/// The most recently popped piece, kept alive until the next Remove or Clean.
	/// </summary>
	PlatformPosition oldPlatform = null;
	/// <summary>
	/// Despawns the piece held from the previous removal, then holds the current front piece and
	/// pops it from the queue.
	/// </summary>
	private void Remove()
	{
		if(oldPlatform != null && oldPlatform != initialPlatform)
			PlatformPrefabManager.Despawn(oldPlatform);

		oldPlatform = this.firstPlatform;

		RemoveFirstPlatform();
	}
	
	private MovementMotor playerMotor;
	private bool m_bGameRunning = false;
	
	void OnStartGameManager()
	{
		CurrentGameMode = GameMode.Normal;
		
		// The selector must be chosen before RebuildPlatforms, which starts with
		// Selector.FirstPlatform.
		SelectPlatformSelector();

		Clean();
			
		// Initialize runs before the rebuild, which in turn calls ReInitialize on the same theme
		// manager.
		Solmevio.Patterns.SingletonComponent<PlatformThemeManager>.Instance.Initialize();
		RebuildPlatforms();

		if(OnPlatformStart != null)
			OnPlatformStart();
	}
	
	void OnGameModeChanged(GameMode eNewGameMode)
	{
		CurrentGameMode = eNewGameMode;
		
		SelectPlatformSelector();
		RebuildPlatforms();
	}
	
	/// <summary>
	/// A selector named after the game mode wins. Otherwise the last level's name is used, which
	/// requires OnLevelUpdated to have run. GetSelector then falls back to the dictionary's first
	/// entry.
	/// </summary>
	void SelectPlatformSelector()
	{
		if(PlatformPrefabManager.SelectorsDictionary.ContainsKey(CurrentGameMode.ToString()))
			Selector = GetSelector(CurrentGameMode.ToString());
		else
			Selector = GetSelector(m_pLastLevelUpdated.Name);

		Selector.InitSelector();
	}

	private PlatformSelector GetSelector(string sSelectorMode)
	{
		if(PlatformPrefabManager.SelectorsDictionary.ContainsKey(sSelectorMode))
			return PlatformPrefabManager.SelectorsDictionary[sSelectorMode];
		
		// Enumerable.First throws on an empty dictionary.
		return PlatformPrefabManager.SelectorsDictionary.First().Value;
	}

	public static System.Action<GameObject, PlatformPosition> OnCreatePlatform;
	public static System.Action OnPlatformStart;
	public static System.Action OnRebuildPlarforms;

	private LevelData m_pLastLevelUpdated;
	
	private void OnLevelUpdated(LevelData level)
	{
		m_pLastLevelUpdated = level;
	}
	
	void OnGameInit(GameMode mode)
	{
		// Re-enables the component in case OnGameOver disabled it, so Update runs again.
		enabled = true;
		m_bGameRunning = true;
	}
	
	void OnGameReset()
	{
		// Only stops creation and removal; the component stays enabled, unlike after OnGameOver.
		m_bGameRunning = false;
	}
	
	void OnGameOver()
	{
		enabled = false;
		m_bGameRunning = false;
	}
}
