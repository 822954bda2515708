/*
 * Base class for the judges that score one game mode. Awake subscribes to GameCycle events and
 * OnDestroy removes them. On game init or a mode change, a judge whose JudgeModes lists the mode
 * either starts the first time or resumes later, and switching to an unlisted mode pauses a
 * running judge. Update calls the virtual UpdateJudge only while m_Running is set, and pausing
 * also disables the component. OnGameFail and OnGameVictory pause the judge, notify FloorManager
 * and raise static events that listeners to any judge receive.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameModeJudge : MonoBehaviour
{
    #region Reward

    /// <summary>
    /// What a judge hands out at the end of a mode: a medal tier and a dash increase, which the
    /// subclasses set to the tier value times 100.
    /// </summary>
    public class ModeReward
    {
        /// <summary>
        /// The numeric values rank the tiers and are multiplied by the subclasses, so Gold (3)
        /// gives 300.
        /// </summary>
        public enum Medal
        {
            None = 0,
            Bronze = 1,
            Silver = 2,
            Gold = 3,
        }
        #region members
        public Medal MedalEarn;
        public int IncreaseDash;
        #endregion
    }
   
    #endregion
    #region Events

    /// <summary>
    /// Static, so one subscription hears the results of every judge instance.
    /// </summary>
    public static event Action OnModeWin;
    public static event Action OnModeLost;

    #endregion
    #region Inspectors
    //! Modes that use the judge
    public GameMode[] JudgeModes;
    #endregion
    #region Members

    //! Flag to control the judge
    public bool m_Running;

    /// <summary>
    /// Lets OnGameModeChanged choose between StartJudge and ResumeJudge; only StartJudge sets it,
    /// and nothing in this class clears it.
    /// </summary>
    public bool m_AlreadyStarted;

    protected Transform _cachedTransform;
    
    #endregion
    #region Properties


    public Transform cachedTransform
    {
        get
        {
            // Looks up transform once and reuses it afterwards.
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    #endregion
    #region Methods

    // Hooks //
    protected virtual void Awake()
    {
        GameCycle.OnGameInit 	+= OnGameInit;
        GameCycle.OnGameReset 	+= OnGameReset;
        GameCycle.OnGameOver 	+= OnGameOver;

        GameCycle.OnGameModeChanged += OnGameModeChanged;
    }

    protected virtual void OnDestroy()
    {
        GameCycle.OnGameInit 	-= OnGameInit;
        GameCycle.OnGameReset 	-= OnGameReset;
        GameCycle.OnGameOver 	-= OnGameOver;

        GameCycle.OnGameModeChanged -= OnGameModeChanged;
    }

    // Loop
    protected void Update()
    {
        // ResetJudge clears m_Running but leaves the component enabled, so this check is what
        // stops updates in that state.
        if (!m_Running)
            return;

        UpdateJudge();
    }

    // Toggle judge
    public bool AllowedMode(GameMode eMode)
    {
        // Linear scan; an empty JudgeModes array matches no mode.
        foreach (GameMode A in JudgeModes)
            if (eMode == A)
                return true;

        return false;
    }

    // Logic //
    protected virtual void StartJudge()
    {
        m_AlreadyStarted = true;
        m_Running = true;
        enabled = true;
    }

    public virtual void PauseJudge()
    {
        m_Running = false;
        enabled = false;
    }

    public virtual void ResumeJudge()
    {
        m_Running = true;
        enabled = true;
    }

    public virtual void ResetJudge()
    {
        // Only the flag is cleared: the component stays enabled and Update returns early.
        m_Running = false;
    }

    protected virtual void UpdateJudge()
    {
    }

    public virtual void OnGameFail()
    {
        // Pausing first stops further updates before FloorManager and the listeners react.
        PauseJudge();
        FloorManager.FinishModWithFail();

        // The event is null when nobody has subscribed.
        if (OnModeLost != null)
        {
            OnModeLost();
        }
    }

    public virtual void OnGameVictory()
    {
        PauseJudge();
        FloorManager.FinishModWithVictory();

        if (OnModeWin != null)
        {
            OnModeWin();
        }
    }

    public virtual ModeReward GetReward()
    {
        return new ModeReward();
    }

    // GAMECYCLE //
    private void OnGameInit(GameMode mode)
    {
        // A judge whose modes do not include the starting mode stays idle.
        if (AllowedMode(mode))
            StartJudge();
    }

    private void OnGameReset()
    {

    }

    private void OnRevived(WayToDeath wayToDeath)
    {
        
    }

    private void OnGameOver()
    {
        // Stop listening
        enabled = false;
    }

    private void OnGameModeChanged(GameMode mode)
    {

        // A listed mode starts the judge on its first entry and resumes it afterwards; an unlisted
        // mode pauses the judge only if it is running, so a judge that was never started is left
        // alone.
        if (AllowedMode(mode))
        {
            if (!m_AlreadyStarted)
                StartJudge();
            else
                ResumeJudge();
        }
        else if(m_Running)
        {
            PauseJudge();
        }
    }

    #endregion
}
