/*
 * Chooses the floor theme and when it changes as platforms are created. Balance data supplies the
 * theme sequence, the change distance for each theme, the normal themes and the continuous ones.
 * Initialize resets the counters and sets FloorManager's current floor to the first theme. When a
 * platform on a normal theme is created past the current threshold since the last change, the next
 * theme in the sequence is chosen, and the last one repeats; with no sequence, a different theme
 * is chosen at random.
 */
using Solmevio.Patterns;
using System.Collections.Generic;
using System.Linq;
using System;
using Solmevio.Utils;
using UnityEngine;

public class PlatformThemeManager : SingletonComponent<PlatformThemeManager>
{
    // Themes
    private Platform.Floor[] AvailableThemes;
    private Platform.Floor[] FloorsWithContinuousPlatform;

    // Sequence of Themes
    private Platform.Floor[] FloorSequence = new Platform.Floor[] { Platform.Floor.Default, Platform.Floor.Mod_1 }; // Last will repeat!
    private int[] ChangeThemeInDistance = new int[] { 1000 };

    private int m_FloorIndex; // Control floor change.
    private double m_LastChangedDistance;
    #region Initialization

    protected override void Awake()
    {
        base.Awake();
        // The balance data callback loads the theme arrays; Initialize also reloads them directly.
        BalanceDataManager.Instance.RegisterInitializeCallback(Instance_OnInitialize);
    }


    void Instance_OnInitialize()
    {
        BalanceData balanceData = BalanceDataManager.Instance.BalanceData;
        string[] floorNameSequence = balanceData.PlatformSpawnSelector.CurrentSelectorRule.PlatformGeneralData.ThemeSequence.List;
        int[] changeFloorDistances = balanceData.PlatformSpawnSelector.CurrentSelectorRule.PlatformGeneralData.ChangeThemeDistance.ToIntArray(1000);

        AvailableThemes = RenrenorGeneralUtility.ConvertEnumArray<Platform.Floor>(balanceData.PlatformThemeRules.NormalTheme.List);
        FloorsWithContinuousPlatform = RenrenorGeneralUtility.ConvertEnumArray<Platform.Floor>(balanceData.PlatformThemeRules.ContinuousThemes.List);
        FloorSequence = RenrenorGeneralUtility.ConvertEnumArray<Platform.Floor>(floorNameSequence);

        // Make sure every theme has at least one change distance
        if (changeFloorDistances.Length < (FloorSequence.Length))
        {
            List<int> pList = new List<int>(changeFloorDistances);
            for (int i = pList.Count - 1; i < FloorSequence.Length; i++)
                pList.Add(1000);

            changeFloorDistances = pList.ToArray();
        }

        ChangeThemeInDistance = changeFloorDistances;
    }

    void OnEnable()
    {
        GameCycle.OnGameInit += OnGameInit;
        PlatformManager.OnPlatformStart += OnPlatformStart;
        PlatformManager.OnCreatePlatform += OnCreatePlatform;
    }

    void OnDisable()
    {
        GameCycle.OnGameInit -= OnGameInit;
        PlatformManager.OnPlatformStart -= OnPlatformStart;
        PlatformManager.OnCreatePlatform -= OnCreatePlatform;
    }

    public void ReInitialize()
    {  
    }

    public void Initialize()
    {
        m_LastChangedDistance = 0;
        // Set to -1 so the first GetNextFloorType call lands on index 0.
        m_FloorIndex = -1;
        Instance_OnInitialize();
        FloorManager.CurrentFloor = GetNextFloorType();
    }

    #endregion

    void ChangeTheme()
    {
        Platform.Floor currentFloat = GetNextFloorType();
        // Leaves FloorManager alone when the next theme equals the current one, as happens once
        // the sequence sits on its last entry.
        if (FloorManager.CurrentFloor == currentFloat)
            return;

        FloorManager.CurrentFloor = currentFloat;
    }


    /// <summary>
    /// Get next floor 
    /// </summary>
    Platform.Floor GetNextFloorType()
    {
        
        Platform.Floor floor = FloorManager.CurrentFloor;
        if (FloorSequence != null && FloorSequence.Length > 0) //Theme follow an Sequence
        {
            m_FloorIndex++;
            // Clamps at the last theme so it repeats: with 2 themes the index goes 0, 1, 1, 1.
            if (m_FloorIndex >= FloorSequence.Length)
                m_FloorIndex = FloorSequence.Length - 1;

            floor = FloorSequence[m_FloorIndex];
        }
        else
        {
            floor = RandomizeFloor(); 
        }
        return floor;
    }

    Platform.Floor RandomizeFloor() //Radomize the floor considering the themes in use.
    {
        Platform.Floor newFloor = FloorManager.CurrentFloor;

        // Keeps drawing until the theme differs from the current floor.
        do
        {
            int index = UnityEngine.Random.Range(0, AvailableThemes.Length);
            newFloor = AvailableThemes[index];
        } while (FloorManager.CurrentFloor == newFloor);

        return newFloor;
    }

    #region Floor info

    public bool IsTheme(Platform.Floor eFloor)
    {
        foreach (Platform.Floor f in AvailableThemes)
        {
            if (f == eFloor)
                return true; 
        }
        return false;
    }


    public bool IsContinous()
    {
        return IsContinous(FloorManager.CurrentFloor);
    }

    public bool IsContinous(Platform.Floor eFloor)
    {
        // Stays null until balance data has loaded, and until then no floor counts as continuous.
        if (FloorsWithContinuousPlatform == null)
            return false;

        foreach (Platform.Floor f in FloorsWithContinuousPlatform)
        {
            if (f == eFloor)
                return true;
        }
        return false;
    }
    #endregion

    #region GameEvents

    void OnPlatformStart()
    {
    }

    void OnCreatePlatform(GameObject pObject, PlatformPosition pPlatform)
    {
        // Platforms whose floor is not a normal theme never advance the theme.
        if (!IsTheme(pPlatform.CurrentFloor))
            return;

        // Control change Floor
        float fCurrentPosition = GameManager.GameJudge.DistanceFrom(pPlatform.cachedTransform.position);
        
        // The threshold is indexed by m_FloorIndex, clamped to 0 because random theme mode
        // leaves it at -1.
        if ((fCurrentPosition - m_LastChangedDistance > ChangeThemeInDistance[Math.Max(m_FloorIndex, 0)]))
        {
            // With the last change at 0 and a threshold of 1000, a platform 1001 units away
            // triggers this; at exactly 1000 it does not.
            ChangeTheme();
            // Later thresholds are measured from this platform's x position.
            m_LastChangedDistance = (pPlatform.cachedTransform.position.x);
        }
    }

    void OnGameInit(GameMode eMode)
    {

    }

    #endregion
}
