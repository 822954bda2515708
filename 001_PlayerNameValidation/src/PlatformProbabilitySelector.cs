/*
 * Picks each next platform and where it goes. InitSelector chooses a spawn rule: a forced rule
 * that exists, otherwise the first player segment tag that names a rule, otherwise the default. It
 * then resets the selector and builds a selection mode for the current floor. Platforms come from
 * the transitory piece when the manager reports a mod change, otherwise from the fixed
 * PlatformSequence, otherwise from that selection mode, which is rebuilt whenever the floor
 * changes. NextPlatform places each platform the level's platform distance past the previous
 * platform's end.
 */
using Solmevio.PlayerSegmentSystem;
using Solmevio.Utils;
using UnityEngine;
using Solmevio.Patterns;
public class PlatformProbabilitySelector : PlatformSelector
{
    public string[] PlatformSequence;

    public string CurrentRuleName;

    [Header("Force change the rule! (cheat)")]
    public string ForcedPlatformruleName;

    int m_iIndex;
    MoveController playerMotor;
    SpawnSelector m_pSpawnSelector;

	SelectionModBase m_pSpawnSelectorMod;
	Platform.Floor m_eLastFloor;

	public SpawnSelector MySpawnSelector
    {
        get
        {
            if (m_pSpawnSelector == null)
            { 
                m_pSpawnSelector = BalanceDataManager.Instance.BalanceData.PlatformSpawnSelector;
            }
            return m_pSpawnSelector;
        }
    }

    void Awake()
    {
        playerMotor = GameManager.Player.MoveController;
    }

    void InitializeSpawnSelector()
    {
        string[] tags = PlayerSegmentSystem.Instance.GetTags();
        bool bRuleSet = false;

        foreach (string s in tags)
        {
            if (MySpawnSelector.HasRuleWithName(s))
            {
                MySpawnSelector.ChangeRuleName(s);
                bRuleSet = true;
                break;
            }
        }

        // Checked after the tags, so a valid forced name overrides a tag match; an unknown forced
        // name only logs and keeps any tag match.
        if (!string.IsNullOrEmpty(ForcedPlatformruleName))
        {
            if (MySpawnSelector.HasRuleWithName(ForcedPlatformruleName))
            {
                Debug.LogError("FORCING Rule name [" + ForcedPlatformruleName + "] Don't forget to remove this before commit!!");
                MySpawnSelector.ChangeRuleName(ForcedPlatformruleName);
                bRuleSet = true;
            }
            else
            {
                Debug.LogError("Has no rule with name [" + ForcedPlatformruleName + "]");
            }
        }

        if (!bRuleSet)
        {
            MySpawnSelector.ResetRuleName();
        }
        
        // The selection mode built next comes from the rule that is now current, so it depends on
        // the name set above.
        MySpawnSelector.Reset();
        SetupSelectorModeRule(FloorManager.CurrentFloor);

        LevelManager.Instance.InitializeManager();
    }

	/// <summary>
	/// Sets up the selector mode rule.
	/// </summary>
	/// <param name="eFloor">E floor.</param>
	private void SetupSelectorModeRule(Platform.Floor eFloor)
	{
		var floorPlatformNameList = PlatformManager.Instance.PlatformPrefabManager.GetFloorsByTheme(eFloor);
		var currentSelectionMode = MySpawnSelector.CurrentSelectorRule.CurrentSelectionMode.Clone();
		currentSelectionMode.Initialize(currentSelectionMode.m_sName, floorPlatformNameList);
		m_eLastFloor = eFloor;

		m_pSpawnSelectorMod = currentSelectionMode;
	}

	/// <summary>
	/// Gets the name of the platform.
	/// </summary>
	/// <returns>The platform name.</returns>
	/// <param name="eFloor">E floor.</param>
	private string GetPlatformName(Platform.Floor eFloor)
	{
		// Rebuilds the mode when the floor has changed since the last build or none exists yet, so
		// names come from the current floor's list.
		if (m_eLastFloor != eFloor ||
		    m_pSpawnSelectorMod == null) 
		{
			SetupSelectorModeRule(eFloor);
		}

		return m_pSpawnSelectorMod.GetNext(LevelManager.Instance.CurrentLevelIdx);
	}

	private PlatformPosition GetCurrentPlatform(bool bModHasChanged, Platform.Floor eFloor, PlatformPosition pLastPlatform)
	{
		PlatformPosition instance = null;

		bool bIgnoreSpots = false;

		string sPlatformName = string.Empty;

		// Priority order: a mod change forces the transitory piece, then the fixed sequence plays
		// out by index, then the selection mode picks. Sequence pieces, and any piece that follows
		// a transitory one, get m_IgnoreSpots set.
		if (bModHasChanged)
		{
			sPlatformName = "PlatformTransitory";
		}
		else if (PlatformSequence != null && m_iIndex < PlatformSequence.Length)
		{
			sPlatformName = PlatformSequence[m_iIndex];
            bIgnoreSpots = true;
        }
		else
		{
            if (pLastPlatform != null &&
                pLastPlatform.CurrentSize == Platform.Size.Transitor)
            {
                bIgnoreSpots = true;
            }

            sPlatformName = GetPlatformName(eFloor);
		}

		if (string.IsNullOrEmpty (sPlatformName))
		{
			Debug.LogError("GetCurrentPlatform Has FAILED! check the consistency of your spawn rule at XML");
			return null;
		}

		// The index advances on every successful pick, transitory ones included, so a mod change
		// uses up a sequence slot.
		m_iIndex ++;

		instance = PlatformManager.GetPlatformByName(sPlatformName);
        instance.m_IgnoreSpots = bIgnoreSpots;
		return instance;
	}

    public override void InitSelector()
    {
        base.InitSelector();
        InitializeSpawnSelector();
    }

    #region OVERRIDES

    public override PlatformPosition FirstPlatform()
    {
        m_iIndex = 0;
        return GetCurrentPlatform(false, FloorManager.CurrentFloor, null);
    }

    public override PlatformPosition NextPlatform(PlatformPosition platform, out Vector3 position, out Platform.Position pos, PlatformManager pManager)
    {
        // The next platform begins the level's platform distance after the end of the last one, at its height.
        PlatformPosition pNext = GetCurrentPlatform(pManager.m_bModHasChanged, FloorManager.CurrentFloor, platform);
        Vector3 vEnd = platform.WorldEnd();
        Vector2 vGap = FarByXml(vEnd);
        pos = Platform.Position.Far;
        // Example: a previous end of (10, 2, 0) and a distance of 6 give x = 16 at y = 2;
        // subtracting the new piece's begin offset puts its begin point on that spot.
        position = new Vector3(vEnd.x + vGap.x, vGap.y, vEnd.z) - (pNext != null ? pNext.begin.localPosition : Vector3.zero);
        return pNext;
    }

    Vector2 FarByXml(Vector2 initialPosition)
    {
        return new Vector2(LevelManager.Instance.GetPlatformDistance(), initialPosition.y);
    }

    /// <summary>
    /// Another gap from projectile range: the horizontal speed is halved and x is drawn at random
    /// between TrueMin's minimum and FormulaX2's range. Because h is 0, the height stays the same.
    /// </summary>
    Vector2 Far(Vector2 initialPosition)
    {
        float dx = playerMotor.HorizontalSpeed / 2f;
        float dy = playerMotor.VerticalSpeed;
        float g = Physics.gravity.y;
        float srx = 0;
        float h = srx; 
        float min = TrueMin(h, 0);
        float x2 = FormulaX2(h, dx, dy, g);
        float x = Rand(min, x2);
        float y = initialPosition.y + h;

        if (float.IsNaN(x) || float.IsInfinity(x))
            Debug.Log("EasyLevelPlatformSelector far: X error");

        if (float.IsNaN(y) || float.IsInfinity(y))
            Debug.Log("EasyLevelPlatformSelector far: Y error");

        return new Vector2(x, y);
    }

    Vector2 Continuous(Vector2 initialPosition)
    {
        float x = 0;
        return new Vector2(x, initialPosition.y);
    }

    #endregion

    #region MATH
    float FormulaX2(float y, float vx, float vy, float a)
    {
        if (float.IsNaN(a) || float.IsInfinity(a))
            Debug.Log("FormularX2: A error");

        // Gives the horizontal distance at which a body launched at vx, vy under acceleration a
        // reaches height y, using the later root. With y = 0 and positive vy this equals -2·vx·vy
        // / a.
        return -((vx * Mathf.Sqrt((2 * a * y) + (vy * vy))) + vx * vy) / a;
    }

    float radius = 5;
    /// <summary>
    /// When |h| is under the radius of 5, returns the larger of min and the circle's half-width at
    /// that height; h = 3 gives sqrt(25 - 9) = 4.
    /// </summary>
    float TrueMin(float h, float min)
    {
        if (Mathf.Abs(h) < radius)
            return Mathf.Max(min, Mathf.Sqrt((radius * radius) - (h * h)));
        else
            return min;
    }
    #endregion

    #region random
    float Rand(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    #endregion
}
