/*
 * Drives the in-game HUD. It shows hearts, distance, currency labels and an energy slider, and it
 * queues completed missions so they appear one at a time in a popup frame. Awake subscribes
 * handlers to static game, cycle, screen and mission events, and OnDestroy removes the same set,
 * so the two lists must be changed together. Several handlers ignore the event argument and reread
 * totals from GameManager or the player's health. The dead flag is set on death and cleared on
 * reset, extra life or revive, and only the pause button reads it.
 */
using System.Collections;
using System.Collections.Generic;
using Solmevio.Utils;
using UnityEngine;

public class GameplayHUDWindow : UIWindow {
    /// <summary>
    /// Both properties read the player's health on every access, so heart drawing always uses the
    /// current values.
    /// </summary>
    public int MaxLifes { get { return GameManager.Player.Health.MaxLives; }}
    public int CurrentLife { get { return GameManager.Player.Health.Lives; }}

    [SerializeField]
    private string fullHeartName = "sprite-life-active";
    [SerializeField]
    private string emptyHeartName = "sprite-life-loser";

    public UISprite[] health;
    public UILabel[] collectedNotes;
    public UIViewCurrency m_pHardCurrency;
    public UILabel[] distance;
    public GameObject distanceToCollectableBar;
    public UILabel distanceToCollectable;
    public UISprite collectableIcon;
    public UISlider energy;
    public float timeToRetract;
    public GameObject[] bootsCollectedScreens;
    public GameObject[] headphonesCollectedScreens;

    public UIRenrenorSprite SoftCurrencyIconSprite;
    public UIRenrenorSprite HardCurrencyIconSprite;

    [SerializeField]
    protected UIRenrenorToggledObjects m_pCurrencyInfo;

    private ContentStack contentStack;
    /// <summary>
    /// Holds the mission whose frame is shown or about to open. Update clears it once that frame
    /// reports closed, which lets the next queued mission through.
    /// </summary>
    private Mission currentMission;
    private float startingTime;
    private bool retracted;
    private bool dead;
    private Vector3 startPosition;

    /// <summary>
    /// Holds missions waiting for the frame. OnMissionCompleted fills it and Update takes one per
    /// closed frame. OnEnable and OnGameReset replace it, which drops anything still waiting.
    /// </summary>
    private Queue<Mission> queuedMissions;

    private MissionAccomplishedFrame m_pMissionAccomplishedFrame;

    /// <summary>
    /// These inspector values are passed unchanged to the mission frame's SetAnimation each time a
    /// mission is shown.
    /// </summary>
    [SerializeField]
    [Header("Mission Notification Animation")]
    private Vector3 m_vFrom;
    [SerializeField]
    private Vector3 m_vTo;
    [SerializeField]
    private float m_fDuration;
    [SerializeField]
    private UITweener.Method m_eEaseMethod;

    protected override void OnWake()
    {
        base.OnWake();
        // Seeds the display before any event arrives: hearts come from current lives, and distance
        // and both currencies start at zero.
        UpdateHealthSprites(GameManager.Player.Health.Lives);
        OnDistanceUpdated(0);
        SetSoftCurrency(0);
        SetHardCurrency(0);

        if (energy != null)
        {
            energy.gameObject.SetActive(false);
        }
    }

    protected override void AfterWake()
    {
        base.AfterWake();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnSleep()
    {
        base.OnSleep();
    }

    protected override void OnInputBack()
    {
        GameCycle.PauseGame();
    }

    void Awake()
    {
        dead = false;

        // The content stack drives the screen switches used by reset and by the power-up sequence.
        contentStack = GetComponent<ContentStack>();


        // These static events outlive this object unless unsubscribed, so OnDestroy removes each
        // handler added here.
        ContentManager.OnScreenChanged += OnScreenChanged;
        ContentStack.OnScreenChanged += OnScreenChanged;
        GameCycle.OnGameReset += OnGameReset;
        GameCycle.OnGamePaused += OnGamePaused;
        GameManager.OnPlayerDeath += OnPlayerDeath;
        GameManager.OnLifeUpdated += OnLifeUpdated;
        GameManager.OnDistanceUpdated += OnDistanceUpdated;
        GameManager.OnSoftCurrencyCollected += OnSoftCurrencyCollected;
        GameManager.OnHardCurrencyCollected += OnHardCurrencyCollected;
        GameManager.OnBatteryUpdated += OnBatteryUpdated;
        GameManager.OnExtraLife += OnExtraLife;
        GameManager.OnPlayerRevived += OnPlayerRevived;
        GameManager.OnBootsCollected += OnBootsCollected;
        GameManager.OnHeadphoneCollected += OnHeadphoneCollected;
        MissionManager.OnMissionCompleted += OnMissionCompleted;
    }

    void OnEnable()
    {
        // The queue is created here rather than in Awake, so every enable starts with an empty
        // queue.
        queuedMissions = new Queue<Mission>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ContentManager.OnScreenChanged -= OnScreenChanged;
        ContentStack.OnScreenChanged -= OnScreenChanged;
        GameCycle.OnGameReset -= OnGameReset;
        GameCycle.OnGamePaused -= OnGamePaused;
        GameManager.OnPlayerDeath -= OnPlayerDeath;
        GameManager.OnLifeUpdated -= OnLifeUpdated;
        GameManager.OnDistanceUpdated -= OnDistanceUpdated;
        GameManager.OnSoftCurrencyCollected -= OnSoftCurrencyCollected;
        GameManager.OnHardCurrencyCollected -= OnHardCurrencyCollected;
        GameManager.OnBatteryUpdated -= OnBatteryUpdated;
        GameManager.OnExtraLife -= OnExtraLife;
        GameManager.OnPlayerRevived -= OnPlayerRevived;
        GameManager.OnBootsCollected -= OnBootsCollected;
        GameManager.OnHeadphoneCollected -= OnHeadphoneCollected;
        MissionManager.OnMissionCompleted -= OnMissionCompleted;
    }

    protected override void Update() {
        base.Update();

        // While a mission frame is open, Update returns early. Once the frame reports closed, both
        // references are dropped so the next mission can be taken.
        if (m_pMissionAccomplishedFrame != null)
        {
            if (m_pMissionAccomplishedFrame.IsOpen() == true)
            {
                return;
            }

            m_pMissionAccomplishedFrame = null;
            currentMission = null;
        }

        // Only one mission is dequeued, and only when none is current, so two missions completed
        // in the same frame are shown one after the other.
        if (queuedMissions.Count > 0 && currentMission == null)
            currentMission = queuedMissions.Dequeue();
        
        if (currentMission != null && currentMission.ID != null)
        {
            // Fills the frame with the mission's localized title, description and icon plus the
            // inspector tween, then opens it. Keeping the reference makes later Updates wait on
            // it.
            m_pMissionAccomplishedFrame = UIFrameManager.GetFrame<MissionAccomplishedFrame>(false);
            m_pMissionAccomplishedFrame.SetData(currentMission.LocalizedTitle, currentMission.LocalizedDescription, currentMission.Icon);

            m_pMissionAccomplishedFrame.SetAnimation(m_vFrom, m_vTo, m_fDuration, m_eEaseMethod);
            m_pMissionAccomplishedFrame.Open();
        }
    }

    void Pause()
    {
        // Unlike OnInputBack, the pause button does nothing after death until a revive, extra life
        // or reset clears dead.
        if (!dead)
            GameCycle.PauseGame();

    }

    /// <summary>
    /// Slot i is filled below life, empty below MaxLifes and hidden beyond. For example, with 5
    /// slots, MaxLifes 3 and life 2, slots 0 and 1 are full, slot 2 is empty, and slots 3 and 4 are
    /// hidden.
    /// </summary>
    void UpdateHealthSprites(int life)
    {
        for (int i = 0; i < health.Length; ++i)
        {
            if (i < life)
            {
                health[i].gameObject.active = true;
                health[i].spriteName = fullHeartName;
            }
            else if (i < MaxLifes)
            {
                health[i].gameObject.active = true;
                health[i].spriteName = emptyHeartName;
            }
            else
                health[i].gameObject.active = false;
        }
    }

    /// <summary>
    /// Shows the second screen, waits 2 seconds, freezes game time and shows the third screen, then
    /// shows the fourth after 2 more seconds. Time resumes only in OnPowerUpResumeClicked, and
    /// OnGameReset ends the sequence through StopAllCoroutines.
    /// </summary>
    IEnumerator ShowPowerUpCollected(PowerUpName powerUpName)
    {
        contentStack.ShowSecondScreen();

        yield return StartCoroutine(InvokeHelper.WaitForSeconds(2f));

        Time.timeScale = 0f;

        contentStack.ShowThirdScreen();

        ChoosePowerUpInfo(powerUpName, 0);

        yield return StartCoroutine(InvokeHelper.WaitForSeconds(2f));

        contentStack.ShowFourthScreen();

        ChoosePowerUpInfo(powerUpName, 1);

    }

    void ChoosePowerUpInfo(PowerUpName powerUpName, int index)
    {
    }

    /// <summary>
    /// Restores a fresh run state. m_pMissionAccomplishedFrame is kept, so a frame that is still
    /// open keeps Update waiting until it closes.
    /// </summary>
    void OnGameReset()
    {
        dead = false;
        queuedMissions = new Queue<Mission>();
        currentMission = null;

        if (contentStack)
            contentStack.ShowFirstScreen();
        
        StopAllCoroutines();
    }

    protected void OnGamePaused()
    {
        UIPopupManager.OpenPopup<PausePopup>();
    }

    void OnScreenChanged(string previous, string current)
    {
        // Screens are matched by name, and only a switch to "HUD" or "Menu" redraws the hearts.
        if (current != "HUD" && current != "Menu")
            return;

        UpdateHealthSprites(CurrentLife);
    }

    void OnLifeUpdated(int life)
    {
        // The life argument is ignored, and hearts are redrawn from the player's live count.
        UpdateHealthSprites(CurrentLife);
    }

    void OnExtraLife(int extraLifes)
    {
        dead = false;
    }

    void OnPlayerRevived()
    {
        dead = false;
    }

    void OnDistanceUpdated(int distance)
    {
        // Every bound label shows the same plain integer, so 1234 becomes "1234".
        foreach (UILabel v_label in this.distance)
            v_label.text = "" + distance;
    }

    void OnSoftCurrencyCollected(int iValue)
    {
        // Displays GameManager's running total rather than the collected amount passed in.
        int notes = GameManager.SoftCurrency;
        SetSoftCurrency(notes);
    }

    protected void OnHardCurrencyCollected(int iValue)
    {
        int coins = GameManager.HardCurrency;
        SetHardCurrency(coins);
    }

    void OnBatteryUpdated(float newEnergy)
    {
        energy.sliderValue = newEnergy;
    }

    void OnDistanceToCollectableUpdated(int newDistance)
    {
        distanceToCollectable.text = "" + newDistance;
    }

    void OnMissionCompleted(Mission mission)
    {
        // Missions are only queued here. Update shows them once any open frame has closed.
        queuedMissions.Enqueue(mission);
    }

    void OnBootsCollected()
    {
    }

    void OnHeadphoneCollected()
    {
    }

    void OnPowerUpResumeClicked()
    {
        // Undoes the time freeze set by ShowPowerUpCollected and returns to the first screen.
        Time.timeScale = 1f;

        contentStack.ShowFirstScreen();
    }

    void OnPlayerDeath(int distance)
    {
        dead = true;

    }

    #region Callback Buttons
    public void OnClickPause()
    {
        Pause();
    }
    #endregion

    #region Interface
    public void SetCurrencyInfoVisible(bool bVisible)
    {
        if (m_pCurrencyInfo != null)
        {
            m_pCurrencyInfo.SetToggle(bVisible);
        }
    }

    public void SetSoftCurrency(int iValue)
    {
        foreach (UILabel v_label in this.collectedNotes) {
            v_label.text = Solmevio.Utils.RenrenorGeneralUtility.ThousandFormat(iValue, false);
        }
    }

    public void SetHardCurrency(int iValue)
    {
        // Nothing is shown when no hard-currency view is assigned.
        if (m_pHardCurrency != null)
        {
            m_pHardCurrency.SetCurrencyValue(iValue);
        }
    }
    #endregion

}
