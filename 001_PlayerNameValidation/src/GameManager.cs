/*
 * Acts as the scene-wide hub for a run. Gameplay code calls its static methods, which find the
 * single GameManager, update run counters and raise the matching static events and
 * RenrenorTriggerManager events. It follows GameCycle: a reset clears the Storage hierarchy and
 * zeroes the run's currencies, game init records the previous best run and starts a fresh
 * BestRunData, and game over pays the collected currency into the Wallet. Powerup trigger events
 * are logged into that BestRunData with the distance at which they happened. Most static entry
 * points do nothing when no GameManager exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solmevio.Trigger;
using Payload.Gameplay;
using Payload.Controls;
using Payload.Gameplay.UI;
using Payload.Notification.UI;
using Payload.Utils;
using Payload.Lib.Soomla;
using Payload.Lib.Soomla.Profile;
using Payload.Lib.Soomla.Store;
using Array = System.Array;
using Payload.Gameplay.Data;

[AddComponentMenu("Scripts/Game/Core/Manager/GameManager")]
public class GameManager : MonoBehaviour
{
    public RunnerPlayer player;
    public Transform storage;
    /// <summary>
    /// Supplies Distance; it is set from outside through the GameJudge property.
    /// </summary>
    private DistanceJudge m_pGameJudge = null;
    private GameModeJudge m_pLastSpecialGameJudge = null;
    private Health health;
    private static GameManager _instance;
    public string bootsTag;

    /// <summary>
    /// Currency collected during the current run only. It is zeroed on reset and converted into
    /// Wallet funds at game over.
    /// </summary>
    private int m_SoftCurrency;
    private int m_HardCurrency;
    /// <summary>
    /// Counts every ObstacleBroken call and is exposed through Obstacles.
    /// </summary>
    private int obstacles;
    private List<Mission> missions;
    /// <summary>
    /// Cleared by StartManager. When it is true, a death without a SecondChance powerup ends the
    /// game even if lives are left.
    /// </summary>
    private bool mistakeMissionCompleted;
    /// <summary>
    /// Holds Profile.BestRun as captured at game init, before the current run can raise it.
    /// </summary>
    protected int m_iBestRunBeforeFinish = 0;
    /// <summary>
    /// Static, so it is shared across instances and resolved lazily by Storage.
    /// </summary>
    static Transform globalStorage;

    #region Events
    public static event Action OnPlatformExtensionUsed;
    public static event Action OnObstacleEvaded;
    public static event Action OnObstacleBroken;
    public static event Action OnObstacleBrokenByBoots;
    public static event Action<float> OnBatteryUpdated;
    public static event Action OnSpecialBoxCollected;
    public static event Action OnBatteryCollected;
    public static event Action OnHeadphoneCollected;
    public static event Action OnBootsCollected;
    public static event Action<int> OnSoftCurrencyCollected;
    public static event Action<int> OnHardCurrencyCollected;
    public static event Action OnGUIButton;
    public static event Action OnPlayerDashEnabled;
    public static event Action OnPlayerDashDisabled;
    public static event Action OnPlayerBoots;
    public static event Action OnPlayerHeadphone;
    public static event Action OnPlayerInvincibility;
    public static event Action OnPlatformExtensionEnabled;
    public static event Action OnPlatformExtensionDisabled;
    public static event Action OnPlayerHit;
    public static event Action OnPlayerJump;
    public static event Action OnPlayerGrounded;
    public static event Action OnPlayerLoseFalling;
    public static event Action OnEdgeJump;
    public static event Action OnDoubleJump;
    public static event Action<int> OnDistanceUpdated;
    public static event Action<int> OnPlayerDeath;
    public static event Action<int> OnLifeUpdated;
    public static event Action<int> OnExtraLife;
    public static event Action OnPlayerRevived;
    public static event Action OnStart;
    #endregion


    /// <summary>
    /// Found once with FindObjectOfType and then cached. It stays null when the scene has no
    /// GameManager, which is why most static members check it first. Unity's null check also makes
    /// a destroyed instance be searched for again.
    /// </summary>
    private static GameManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = (GameManager)FindObjectOfType(typeof(GameManager));

            return _instance;
        }
    }

    public static Transform Storage
    {
        get
        {
            // Prefers the storage assigned in the inspector. With no manager, or none assigned, a
            // new empty "Storage" object is created and kept.
            if (globalStorage == null)
            {
                if (Instance == null || Instance.storage == null)
                {
                    globalStorage = new GameObject("Storage").transform;
                }
                else
                    globalStorage = Instance.storage;
            }
            return globalStorage;
        }
    }

    public static RunnerPlayer Player
    {
        get
        {
            if (Instance == null)
                return null;

            // When no player is assigned, each RunnerPlayer named MainPlayer is a candidate and
            // the last one found is stored in the field, so the search stops once one is set.
            if (Instance.player == null)
            {
                RunnerPlayer[] players = FindObjectsOfType<RunnerPlayer>();
                foreach (RunnerPlayer _player in players)
                {
                    if (_player.gameObject.name == "MainPlayer")
                        Instance.player = _player;
                }
            }

            return Instance.player;
        }
    }

    public static int SoftCurrency
    {
        get
        {
            if (Instance == null)
                return 0;

            return Instance.m_SoftCurrency;
        }
        set
        {
            if (Instance == null)
                return;

            Instance.m_SoftCurrency = value;
        }
    }

    public static int HardCurrency
    {
        get
        {
            if (Instance == null)
                return 0;

            return Instance.m_HardCurrency;
        }
        set
        {
            if (Instance == null)
                return;

            Instance.m_HardCurrency = value;
        }
    }

    public static int GetBestRunBeforeFinish()
    {
        int iBestRunBeforeFinish = 0;

        if( Instance != null )
            iBestRunBeforeFinish = Instance.m_iBestRunBeforeFinish;

        return iBestRunBeforeFinish;
    }

    protected BestRunData m_pBestRunData = null;
    public static BestRunData GetCurrentRunData()
    {
        BestRunData runData = null;

        if( Instance != null )
            runData = Instance.m_pBestRunData;

        return runData;
    }

    public static int Distance
    {
        get
        {
            if (Instance == null)
                return 0;

            // Needs GameJudge to have been set; the instance check does not cover it.
            return GameJudge.Distance;
        }
    }

    public static int Obstacles
    {
        get
        {
            if (Instance == null)
                return 0;

            return Instance.obstacles;
        }
    }

    public static List<Mission> Missions
    {
        get
        {
            // Without a manager this returns a throwaway empty list. With one, missions stays null
            // until the first StartManager runs.
            if (Instance == null)
                return new List<Mission>();
            return Instance.missions;
        }
    }

    public static float MinHeight
    {
        get
        {
            if (Instance == null)
                return -10;
            // Returns five units below the lowest spawn bound, so a min y of 2 gives -3. Without a
            // manager the value is -10.
            return PlatformManager.SpawnBounds.min.y - 5;
        }
    }

    public static DistanceJudge GameJudge
    {
        // Unlike most accessors, GameJudge, LastSpecialGameJudge and PlayerCollider skip the
        // instance check, so they need a GameManager in the scene.
        get
        {
            return Instance.m_pGameJudge;
        }
        set
        {
            Instance.m_pGameJudge = value;
        }
    }

    public static GameModeJudge LastSpecialGameJudge
    {
        get
        {
            return Instance.m_pLastSpecialGameJudge;
        }
        set
        {
            Instance.m_pLastSpecialGameJudge = value;
        }
    }

    public static Collider PlayerCollider { get { return Instance.player.CapsCollider; } }

    void Awake()
    {
        GameCycle.OnGameInit += OnGameInit;
        GameCycle.OnGameReset += OnGameReset;

        GameCycle.OnGameOver += OnGameOver;
        MissionManager.OnMissionCompleted += OnMissionCompleted;

        // These go through the static setters, which reach this component via Instance.
        SoftCurrency = 0;
        HardCurrency = 0;
        
        // Caps the application at 60 frames per second.
        Application.targetFrameRate = 60;

        // Registra os eventos que vem do qTrigger para serem recebidos neste objeto
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupEnabled, this.OnPowerupEnabled );
        // This handler is also where the static PowerUpEnabled method ends up, by way of the
        // trigger manager.
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupAcquired, this.OnPowerupAcquired );
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupSelect, this.OnPowerupSelect );
        RenrenorTriggerManager.AddEvent( "Collected_Coins_Event", this.OnCollectedCoins );
    }

    private void StartManager()
    {
        // Removes everything the previous run spawned under Storage before the counters restart
        // and OnStart listeners run.
        Clean();
        // Takes MissionManager's active missions for this run.
        missions = MissionManager.ActiveMissions;
        mistakeMissionCompleted = false;

        SoftCurrency = 0;
        HardCurrency = 0;

        UIFrameManager.Preload<MissionAccomplishedFrame>();

        if (OnStart != null)
            OnStart();
    }

    private void OnDestroy()
    {
        GameCycle.OnGameInit -= OnGameInit;
        GameCycle.OnGameReset -= OnGameReset;
        GameCycle.OnGameOver -= OnGameOver;
        MissionManager.OnMissionCompleted -= OnMissionCompleted;

        RenrenorTriggerManager.RemoveEvent( this ); // Remove todas as delegates de qTriggers relacionadas a este objeto.
    }

    void OnGameInit( GameMode gameMode )
    {
        // Tutorial runs are not counted as games played.
        if (!TutorialHelper.IsTutorialPlatform())
            Profile.GamesPlayed++;

        Health health = player.GetComponent<Health>();
        // Sends the starting lives and distance so listeners begin from the player's current
        // values.
        if (health && OnLifeUpdated != null)
            OnLifeUpdated(health.Lives);

        DistanceMonitor distanceMonitor = player.GetComponent<DistanceMonitor>();
        if (distanceMonitor)
        {
            int distance = distanceMonitor.Distance;
            if (OnDistanceUpdated != null)
                OnDistanceUpdated(distance);

            // distancia recordista
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDistanceUpdated, distance);
        }

        // coleta os dados da melhor corrida ANTES da atual, caso o jogador morra, ele pode perguntar se o jogador quer "ver o record" e ai seria útil saber se ele estava perto de fazer um record.
        m_iBestRunBeforeFinish = Profile.BestRun;

        // Cria os dados para registrar uma nova corrida
        m_pBestRunData = new BestRunData();
    }

    void OnGameOver()
    {
    
        // Starts at 1 so that a missing powerup leaves earnings unchanged. Values below 1 are
        // raised to 1, so the modifier can only multiply earnings up.
        float doubleCoinsModifier = 1;

        try{
            doubleCoinsModifier = Player.PowerUpsController.GetPowerup(PowerUpName.DoubleCoinsRun).PowerupValue;
            doubleCoinsModifier = Mathf.Max(doubleCoinsModifier, 1);
        }catch(Exception){
            // Any exception along the chain is caught and logged, and the run still pays out at a
            // modifier of 1.
            Debug.LogError("fudeu ao chamar GameManager.Player.PowerUpsController.GetPowerup(PowerUpName.DoubleCoinsRun).PowerupValue. alguem ta nulo");
        }

        // For example, 37 soft coins with a modifier of 2 give 74. The product is rounded to a
        // whole coin.
        int totalSoftEarned = Mathf.RoundToInt(SoftCurrency * doubleCoinsModifier);
        int totalHardEarned = Mathf.RoundToInt(HardCurrency * doubleCoinsModifier);


        // The run counters are not cleared here; StartManager zeroes them on the next reset.
        Wallet.AddSoft(totalSoftEarned, Wallet.CurrencyOrigin.Collected);
        Wallet.AddHard(totalHardEarned, Wallet.CurrencyOrigin.Collected);

        // Analytics receive the multiplied amounts, not the raw counts.
        RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.HardCurrencyRewarded, totalHardEarned);
        RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.SoftCurrencyRewarded, totalSoftEarned);
    }

    void OnGameReset()
    {
        StartManager();
    }

    void OnMissionCompleted(Mission mission)
    {
    }

    public static void ExtraLife(int extraLifes)
    {
        if (Instance == null)
            return;

        if (OnExtraLife != null)
            OnExtraLife(extraLifes);
    }

    public static void PlayerLifeUpdated(int lives)
    {
        if (Instance == null)
            return;

        if (OnLifeUpdated != null)
            OnLifeUpdated(lives);
    }

    public static void PlayerHit(int lives)
    {
        if (Instance == null)
            return;

        if (OnPlayerHit != null)
            OnPlayerHit();

        if (OnLifeUpdated != null)
            OnLifeUpdated(lives);
    }

    public static void PlayerDeath(int iLives)
    {
        if (Instance == null)
            return;

        // OnPlayerLoseFalling fires only while lives remain, and OnPlayerDeath always reports the
        // distance reached.
        if (iLives > 0 && OnPlayerLoseFalling != null )
            OnPlayerLoseFalling();

        if (OnPlayerDeath != null)
            OnPlayerDeath(Distance);

        // If the player has a SecondChance powerup, it decides what happens next. Otherwise
        // GameCycle.GameOver receives true when no lives remain or the mistake mission was
        // completed.
        SecondChance secondChance = (SecondChance)Player.PowerUpsController.GetPowerup(PowerUpName.SecondChance);
        if (secondChance != null) {
            secondChance.ShowPowerupOption(iLives);
        } else {
            //Aqui o jogador morreu, e ainda não tem um slot de interessado em dar segunda chance para ele
            GameCycle.GameOver(iLives <= 0 || Instance.mistakeMissionCompleted);//game over se acabou as vidas, se não vai dar um powerup de segunda chance
        }
    }

    public static void PlayerDistance(int distance)
    {
        if (Instance == null)
            return;

        if (OnDistanceUpdated != null)
            OnDistanceUpdated(distance);


        // Este evento será recebido pelo GameAnalytics
        // Este evento será recebido pelo ProfileManager - refletindo no BestRun score
        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnDistanceUpdated, distance );
    }

    public static void PlayerJump(bool isGrounded, Vector2 jumpPosition, int jumpNumber)
    {
        if (Instance == null)
            return;

        // A grounded jump raises OnPlayerJump, and an airborne one with jumpNumber above 0 raises
        // OnDoubleJump.
        if (isGrounded && OnPlayerJump != null)
            OnPlayerJump();
        if (!isGrounded && jumpNumber > 0 && OnDoubleJump != null)
            OnDoubleJump();

        // An edge jump is one whose x lies within 1 unit of the end of the current platform, or of
        // the platform about to be destroyed. An end x of 50 and a jump x of 49.3 qualify. The two
        // checks are independent, so one jump can raise OnEdgeJump twice.
        if (OnEdgeJump != null) {
            if (Player.CurrentPlatform != null) {
                Vector3 worldEnd = Player.CurrentPlatform.WorldEnd();
                if (Mathf.Abs(jumpPosition.x - worldEnd.x) < 1)
                    OnEdgeJump();    
            }
            if (PlatformManager.PlatformToBeDestroyed != null) {
                Vector3 worldEnd = PlatformManager.PlatformToBeDestroyed.GetComponent<PlatformPosition>().WorldEnd();
                if (Mathf.Abs(jumpPosition.x - worldEnd.x) < 1)
                    OnEdgeJump();
            }
        }
    }

    public static void PlayerGrounded()
    {
        if (Instance == null)
            return;

        if (OnPlayerGrounded != null)
            OnPlayerGrounded();
    }

    public static void PlatformExtensionUsed()
    {
        if (Instance == null)
            return;

        if (OnPlatformExtensionUsed != null)
            OnPlatformExtensionUsed();
    }

    public static void ObstacleBroken(string tag)
    {
        if (Instance == null)
            return;

        // Every break is counted. A break whose tag equals bootsTag also raises the boots event
        // before the generic one.
        Instance.obstacles++;

        if (tag == Instance.bootsTag && OnObstacleBrokenByBoots != null)
            OnObstacleBrokenByBoots();

        if (OnObstacleBroken != null)
            OnObstacleBroken();
    }

    public static void ObstacleEvaded()
    {
        if (Instance == null)
            return;

        if (OnObstacleEvaded != null)
            OnObstacleEvaded();
    }

    public static void AddSoftToScore(int amount)
    {
        if (Instance == null)
            return;

        // Zero amounts are ignored and raise no events. Any other amount, negative included, is
        // added to the run counter and reported to listeners and to the trigger manager along with
        // its item type.
        if (amount == 0)
            return;

        SoftCurrency += amount;

        if (OnSoftCurrencyCollected != null)
            OnSoftCurrencyCollected(amount);

        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnItemObtained, ITEM_TYPE.SoftCurrency, amount );
    }

    public static void AddHardToScore(int amount)
    {
        if (Instance == null)
            return;

        if (amount == 0)
            return;

        // Follows the same flow as AddSoftToScore, using the hard currency counter and item type.
        HardCurrency += amount;

        if (OnHardCurrencyCollected != null)
            OnHardCurrencyCollected(amount);

        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnItemObtained, ITEM_TYPE.HardCurrency, amount );
    }

    public static void SpecialBoxCollected()
    {
        if (Instance == null)
            return;

        if (OnSpecialBoxCollected != null)
            OnSpecialBoxCollected();
    }

    public static void BatteryCollected()
    {
        if (Instance == null)
            return;

        if (OnBatteryCollected != null)
            OnBatteryCollected();
    }

    public static void HeadphoneCollected()
    {
        if (Instance == null)
            return;

        // The profile flag is set before listeners are notified.
        Profile.HeadphoneCollected = true;

        if (OnHeadphoneCollected != null)
            OnHeadphoneCollected();
    }

    public static void BootsCollected()
    {
        if (Instance == null)
            return;

        Profile.BootsCollected = true;

        if (OnBootsCollected != null)
            OnBootsCollected();
    }

    public static void BatteryUpdated(float percent)
    {
        if (Instance == null)
            return;

        if (OnBatteryUpdated != null)
            OnBatteryUpdated(percent);
    }

    public static void PlayerRevived(WayToDeath wayToDeath)
    {
        if (Instance == null)
            return;

        if (OnPlayerRevived != null)
            OnPlayerRevived();
    }

    public static void GUIButtonOK()
    {
        // Fires even when the scene has no GameManager.
        if (OnGUIButton != null)
            OnGUIButton();
    }

    public static void GUIButtonError()
    {
    }

    public static void PowerUpEnabled( PowerUpName powerUp )
    {
        // trigga powerUpAdded
        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPowerupEnabled, powerUp );
    }

    public static void PowerUpDisabled( PowerUpName powerUp )
    {
        // trigga powerUpRemoved
        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPowerupDisabled, powerUp );
    }

    protected void OnPowerupEnabled( RenrenorTriggerEvent pEvent )
    { 
        // m_pBestRunData exists only after the first OnGameInit, so powerup events that arrive
        // before any run are dropped. This handler records only BikerShield activations; the next
        // two handlers record acquisitions and selections of any powerup.
        if( m_pBestRunData != null )
        {
            PowerUpName powerUp = pEvent.GetParam<PowerUpName>( 0 );

            if( powerUp == PowerUpName.BikerShield )
            {
                int iDistance = GameManager.Distance;
                m_pBestRunData.AddPowerup( powerUp, iDistance );
            }
        }
    }

    protected void OnPowerupAcquired( RenrenorTriggerEvent pEvent )
    { 
        if( m_pBestRunData != null )
        {
            PowerUpName powerUp = pEvent.GetParam<PowerUpName>( 0 );
            int iDistance = GameManager.Distance;
            m_pBestRunData.AddPowerup( powerUp, iDistance );
        }
    }

    protected void OnPowerupSelect( RenrenorTriggerEvent pEvent )
    { 
        if( m_pBestRunData != null )
        {
            // This event carries a PowerupItem rather than a PowerUpName, and a null item is
            // ignored.
            PowerupDataManager.PowerupItem pPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>( 0 );

            if( pPowerup != null )
            {
                PowerUpName powerUp = pPowerup.PowerUpName;
                int iDistance = GameManager.Distance;
                m_pBestRunData.AddPowerup( powerUp, iDistance );
            }
        }
    }

    /// <summary>
    /// ScoreOnTrigger's amount (param 0) goes to the hard currency for that item type (param 1),
    /// else to the soft one.
    /// </summary>
    private void OnCollectedCoins( RenrenorTriggerEvent pEvent )
    {
        // Routing through AddHardToScore and AddSoftToScore means zero amounts are skipped and the
        // usual events and the OnItemObtained trigger fire.
        if( pEvent.GetParam<ITEM_TYPE>( 1 ) == ITEM_TYPE.HardCurrency )
            AddHardToScore( pEvent.GetParam<int>( 0 ) );
        else
            AddSoftToScore( pEvent.GetParam<int>( 0 ) );
    }

    void Clean()
    {
        List<GameObject> toDelete = new List<GameObject>();
        // Children are gathered first so the loop over Storage finishes before any of them is
        // passed to Spawner.Destroy.
        foreach (Transform child in Storage)
        {
            toDelete.Add(child.gameObject);
        }

        toDelete.ForEach((child) =>
        {
            Spawner.Destroy(child);
        });
    }
}
