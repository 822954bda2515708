/*
 * Tracks which balance-data level the current run is on. ParseXml maps each entry in the level
 * list of the current platform selector rule to its position. It runs in Start, when
 * BalanceDataManager initializes, and after LoadXmlData reloads the XML. Start, which also runs on
 * game reset and from InitializeManager, returns to level 0 and announces it. Each distance update
 * then advances one level once the current level's MinDistance is reached, and GetPlatformDistance
 * draws from the current level's range.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Trigger;

public class LevelManager : Solmevio.Patterns.SingletonComponent<LevelManager>
{
    public delegate void LevelHandler(LevelData level);

    public static event LevelHandler OnLevelUpdated;

    Dictionary<int, LevelData> levelDictionary;
    public int m_iCurrentLevelIdx;

    public static LevelData CurrentLevel {
        get {
            // Returns null before the first ParseXml or without a manager. An index missing from
            // the dictionary, as with an empty level list, makes the indexer throw.
            if (Instance == null || Instance.levelDictionary == null) {
                return null;
            }

            return Instance.levelDictionary[Instance.CurrentLevelIdx];
        }
    }

    public int CurrentLevelIdx
    {
        get
        {
            return m_iCurrentLevelIdx;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        GameCycle.OnGameReset += OnGameReset;
        GameCycle.OnGameLoaded += GameCycle_OnGameLoaded;
        GameManager.OnDistanceUpdated += OnDistanceUpdated;

        BalanceDataManager.Instance.RegisterInitializeCallback( ParseXml );
    }


    void Start()
    {
        ParseXml();

        // Inicia do level 0, por padrão.
        m_iCurrentLevelIdx = 0;
        if( CurrentLevel != null && OnLevelUpdated != null )
            OnLevelUpdated(CurrentLevel);
    }

    void OnDestroy()
    {

        GameCycle.OnGameReset -= OnGameReset;
        GameManager.OnDistanceUpdated -= OnDistanceUpdated;
    }


    void OnDataDownload( RenrenorTriggerEvent pEvent )
    {
        GameDataDownloader.FILES eFile = pEvent.GetParam<GameDataDownloader.FILES>( 0 );

        // Only a PowerupInfo download causes a reload, which parses the BalanceInfo file when one
        // is available. A null file leaves the current levels in place.
        if( eFile == GameDataDownloader.FILES.PowerupInfo )
        {
            string sXml = GameDataDownloader.GetInstance().GetFile( GameDataDownloader.FILES.BalanceInfo );

            if( sXml != null )
            {
                LoadXmlData( sXml );
            }
        }
    }

    void OnDistanceUpdated(int meters)
    {
        // Advances at most one level per update. If level 0 needs 500 m, an update of 500 moves to
        // level 1 when index 1 exists, and passing several thresholds at once advances over later
        // updates. The last level is kept from then on.
        if (meters >= CurrentLevel.MinDistance && levelDictionary.ContainsKey(m_iCurrentLevelIdx + 1))
        {
            m_iCurrentLevelIdx++;
            if(OnLevelUpdated != null)
                OnLevelUpdated(CurrentLevel);
        }
    }

    public float GetPlatformDistance()
    {
        // Uses UnityEngine's float Range, so either bound can be returned.
        float platformDistance = UnityEngine.Random.Range(CurrentLevel.MinPlatformDistance, CurrentLevel.MaxPlatformDistance);
        return platformDistance;
    }

    void OnGameReset()
    {
        Start();
    }
    
    private void GameCycle_OnGameLoaded()
    {
    }
    
    public void LoadXmlData( string sXml )
    {
        BalanceDataManager.Instance.LoadXml( sXml, false );
        ParseXml();
    }

    public void ParseXml()
    {
        BalanceData balanceData = BalanceDataManager.Instance.BalanceData;

        LevelData[] levelDataList = balanceData.PlatformSpawnSelector.CurrentSelectorRule.PlatformGeneralData.LevelList;
        // The dictionary is rebuilt from scratch each time, so a reload replaces the old levels.
        // m_iCurrentLevelIdx is not reset here.
        levelDictionary = new Dictionary<int, LevelData>();

        for (int i = 0; i < levelDataList.Length; i++)
        {
            levelDictionary.Add(i, levelDataList[i]);
        }
    }

    public void InitializeManager() {
        Start();
    }
}
