/*
 * Holds the game's global run state in static fields and drives it through static methods that
 * broadcast static events. A single GameCycle in the scene is found lazily and owns the timing
 * values and the coroutine that ends a run. PreloadGame loads data and resets into a paused state;
 * InitGame then starts play. PauseGame, ResumeGame, QuitGame and GameOver move between states by
 * setting Time.timeScale and the playing and paused flags. Mode changes keep the previous mode so
 * callers can tell what the player came from.
 */
using UnityEngine;
using System.Collections;

public class GameCycle : MonoBehaviour
{
	#region vars
	public static bool playing = true;
    public static bool paused = false;

    public float timeIncrease = 2.0f;
    /// <summary>
    /// Delay in seconds before game over when GameOver is called with wait set.
    /// </summary>
    public float timeToGameOver = 3.0f;

    #region GAME_MODE VARS
    static private GameMode m_CurrentMode;
	static private GameMode m_LastMode;
	#endregion

	#region events
	public static event System.Action OnGameLoaded;
	public static event System.Action<GameMode> OnGameInit;
	public static event System.Action<GameMode> OnGameModeChanged;
	public static event System.Action OnGamePaused;
	public static event System.Action OnGameResumed;
	public static event System.Action OnGameReset;
	public static event System.Action OnGameOver;
	public static event System.Action OnGameQuit;
	public static event System.Action OnGameUnloaded;
	#endregion
	
	/// <summary>
	/// Value restored to Time.timeScale by Play; OnEnable resets it to 1.
	/// </summary>
	private float timeScale = 1.0f;
	private float startGameTime;
	private float lastGameTime;

	private static GameCycle _instance;
	private static GameCycle Instance
	{
		get {
			// The scene lookup runs only while nothing is cached, and is repeated if the cached
			// object is destroyed.
			if( _instance == null ){ _instance = (GameCycle)FindObjectOfType (typeof(GameCycle)); }
			return _instance;
		}
	}
	public static float Duration
	{
		get	{
			if( Instance == null ){ return 0.0f; }
			// While playing, measured to now; otherwise to the time saved by QuitGame or GameOver,
			// so starting at 10 s and ending at 70 s gives 60.
			return playing? Time.time - Instance.startGameTime : Instance.lastGameTime - Instance.startGameTime;
		}
	}
	#endregion

	#region init & update
	void OnEnable()
	{
		timeScale = 1;
	}

	void Start ()
	{
	}
	
	void OnDestroy ()
	{
		if( OnGameUnloaded != null ){
			OnGameUnloaded();
		}
	}
	#endregion

	#region GAME_MODES
	static public GameMode Mode					{ get { return m_CurrentMode; }		}
	static public GameMode LastMode				{ get { return m_LastMode; }		}
	
	static public bool IsSpecialMode			{ get { return (Mode != GameMode.Normal && Mode != GameMode.Tutorial); }	}
	static public bool IsTutorial				{ get { return (Mode == GameMode.Tutorial); }	}
	static public bool IsNormalMode				{ get { return (Mode == GameMode.Normal); } 	}
	static public bool LastModeWasSpecial		{ get { return (LastMode != GameMode.Normal && LastMode != GameMode.Tutorial); }	}
	#endregion

	#region static methods
	public static void PreloadGame(GameMode gameMode)
	{
		if( Instance == null ){ return; }
        Solmevio.Patterns.SingletonClass<BalanceDataManager>.Instance.LoadXmlData();
        Solmevio.Patterns.SingletonClass<PowerupDataManager>.Instance.LoadXmlData();
        Solmevio.Patterns.SingletonClass<PlatformPickupManager>.Instance.LoadXmlData();

        // ResetGame leaves time paused, and only InitGame's Play restores the time scale even
        // though playing is set to true below.
        ResetGame();
        // The previous mode is forced to Normal, so LastModeWasSpecial reads false right after
        // loading.
        m_LastMode = GameMode.Normal;
        m_CurrentMode = gameMode;
        playing = true;
		Instance.startGameTime = Time.time;

		if( OnGameLoaded != null ){
			OnGameLoaded();
		}
	}

	public static void InitGame(GameMode gameMode)
	{
		if( Instance == null ){ return; }
		
        // Play game and start spawning objects
        Instance.Play();

		Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent (GAME_TRIGGER.OnInitGame, gameMode);

		if( OnGameInit != null ){
			OnGameInit(gameMode);
		}
	}
	
	public static void ResetGame()
	{
		if( Instance == null ){ return; }
		
		playing = false;
		Instance.Pause();
		
		if( OnGameReset != null ){
			OnGameReset();
		}
	}
	
	public static void PauseGame()
	{
        // A pause request is ignored while the consumable power popup is open or a tutorial is
        // active.
        if ( UIPopupManager.IsOpen<ConsumablePowerPopup>() ){ return; }

		if( TutorialHelper.IsTutorialPlatform () ) { return; }
        if (Tutorial.IsRunning()){ return; }

        if (Instance == null ){ return; }
		
		Instance.Pause();
		
		if( OnGamePaused != null ){
			OnGamePaused();
		}
	}
	
	public static void ResumeGame()
	{
		if( Instance == null ){ return; }
		
		Instance.Play();
		
		if( OnGameResumed != null ){
			OnGameResumed();
		}
	}
	
	public static void QuitGame()
	{
		playing = false;
		Instance.lastGameTime = Time.time;
		Instance.Pause();
		playing = false;
		Instance.enabled = false;
		
		if( OnGameQuit != null ){
			OnGameQuit();
		}
	}
	
	public static void GameOver(bool wait)
	{
		if( Instance == null ){ return; }
		
		playing = false;
		Instance.lastGameTime = Time.time;
		
		Instance.StartCoroutine( Instance.WaitAndGameOver ( wait ? Instance.timeToGameOver: 0.0f ) );
	}

	public static void ChangeGameMode(GameMode gameMode)
	{
		if( Instance == null ){ return; }

		// The outgoing mode is saved before the new one is set, so handlers can read LastMode.
		m_LastMode = m_CurrentMode;
		m_CurrentMode = gameMode;
		if( OnGameModeChanged != null ){
			OnGameModeChanged(gameMode);
		}
	}
	#endregion

	#region private auxiliar methods

	void Pause()
	{
        // Time is nearly stopped rather than zero; a two-second scaled wait then takes 200,000
        // real seconds.
        Time.timeScale = 0.00001f;
        paused = true;
    }
	
	void Play()
	{
		Time.timeScale = timeScale;
		paused = false;
        playing = true;

	}
	
	IEnumerator WaitAndGameOver(float waitTime)
	{
		// Disabling the component below does not stop this coroutine, so the code after it still
		// runs.
		yield return new WaitForSeconds(waitTime);
		
		Pause();
		playing = false;
		
		enabled = false;
		
		if( OnGameOver != null ){
			OnGameOver();
		}

		bool bNormalFlo =  true;
		// When the next platform's name contains "Tutorial", the game is reloaded instead of
		// showing the results popup.
		if (PlatformManager.NextPlatform != null && PlatformManager.NextPlatform.PlatformName.Contains("Tutorial")) {
			bNormalFlo = false;
		}
		if (bNormalFlo) {
			UIPopupManager.OpenPopup<ResultsNormalPopup>();
		}
		else{
			GameUtility.LoadGame();
		}
	}
	#endregion

    void OnApplicationPause ()
    {   
        // Only a running, unpaused game is paused, so pause events are not raised twice.
        if (GameCycle.playing && !GameCycle.paused)
                PauseGame();
    }
}
