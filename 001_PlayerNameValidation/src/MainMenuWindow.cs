/*
 * Runs the main menu screen. On each wake it sets the social toggles from whether a game-center
 * service is present, staggers the button entrance tweens, subscribes to notification and reward
 * events and refreshes the two news badges. The event handlers only re-run the badge checks, so
 * the badges follow the notification and reward managers while the window is open. OnClose drops
 * the subscriptions that OnWake added for this window. The click handlers forward to popups or to
 * the game-center helper.
 */
using UnityEngine;

public class MainMenuWindow : UIWindow
{
    [Header("Social:")]
    [SerializeField]
    protected UIRenrenorToggledObjects m_pToggleGameCenter;
    [SerializeField]
    protected UIRenrenorToggledObjects m_pToggleGameCenterAndroid;
    [SerializeField]
    protected UIRenrenorToggledObjects m_pToggleGameCenterIOS;
    [SerializeField]
    protected UIRenrenorToggledObjects m_pToggleSocialMenu;

    [Header("Notificatons")]
    [SerializeField]
    protected UIRenrenorSprite m_spriteNewsRewardCenter;
    [SerializeField]
    protected UIRenrenorSprite m_spriteNewsNotificationCenter;

    [Header("Animation")]
    [SerializeField]
    protected UIRenrenorButton[] m_vButtons;
    [SerializeField]
    protected Animator m_animVinicius;
    [SerializeField]
    protected float m_fInterval;

    /// <summary>
    /// Play-tween components returned when the show animation starts, kept so their trigger can be
    /// changed.
    /// </summary>
    protected UIPlayTween[] m_vTweens;

    protected override void OnWake()
    {
        base.OnWake();
        CheckGameCenter();

        // The entrance animation is skipped when the navigation direction is LEFT.
        if (UIWindowManager.GetDirection() != UIWindowManager.DIRECTION.LEFT)
        {
            PlayShowAnimation();
        }

        // These handlers are registered on every wake and are removed together in OnClose through
        // RemoveEvent(this).
        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(Solmevio.NotificationCenter.NOTIFICATION_EVENT.NEW, OnChangeNotification);


        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(Solmevio.NotificationCenter.NOTIFICATION_EVENT.READ_ALL, OnChangeNotification);
        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(Solmevio.NotificationCenter.NOTIFICATION_EVENT.CLEAR_ALL, OnChangeNotification);
        // The badges are checked once right away because the events only report later changes.
        CheckNewNotifications();

        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(Solmevio.RewardCenter.REWARD_EVENT.NEW, OnChangeReward);
        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(Solmevio.RewardCenter.REWARD_EVENT.REMOVE, OnChangeReward);
        CheckNewReward();

        // Resets the global time scale to normal speed, so time-scaled animators and tweens on
        // this screen run.
        Time.timeScale = 1;

        StartViniciusAnim();
    }

    protected override void AfterWake()
    {
        base.AfterWake();
    }

    protected override void OnClose()
    {
        // Unsubscribes before the base close runs, so the badge handlers are no longer called for
        // this window.
        Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(this);
        base.OnClose();
    }

    protected override void OnSleep()
    {
        base.OnSleep();
    }

    protected override void OnInputBack()
    {
        // Back input asks the player to confirm leaving the game instead of navigating away.
        GameUtility.ShowConfirmExitGamePopup();
    }


    protected void CheckGameCenter()
    {
        bool bToggle = false;
        bool bToggleAndroid = false;
        bool bToggleIOS = false;

        // Only the Android flag comes from the service, and the iOS flag stays false. With a
        // non-null GameCenter the general and Android toggles are on and the iOS toggle is off;
        // with null, all three are off.
        if ( RenrenorDirect.GameCenter != null )
        {
            bToggleAndroid = true;
            if ( bToggleIOS == true || bToggleAndroid == true )
            {
                bToggle = true;
            }
        }
        if ( m_pToggleGameCenter != null )
        {
            m_pToggleGameCenter.SetToggle( bToggle );
        }

        if ( m_pToggleGameCenterAndroid != null )
        {
            m_pToggleGameCenterAndroid.SetToggle( bToggleAndroid );
        }

        if ( m_pToggleGameCenterIOS != null )
        {
            m_pToggleGameCenterIOS.SetToggle( bToggleIOS );
        }

        // When open this window everytime will close the toggle
        if ( m_pToggleSocialMenu != null )
        {
            m_pToggleSocialMenu.SetToggle( false );
        }
    }

    protected void PlayShowAnimation()
    {
        // Example: with m_fInterval 0.1, buttons at indexes 0, 1 and 2 get delays of 0, 0.1 and
        // 0.2 s on every UITweener under them. A null entry is skipped but still keeps its slot in
        // the timing.
        for ( int i = 0; i < m_vButtons.Length; ++i )
        {
            float fDelay = m_fInterval * i;
            UIRenrenorButton item = m_vButtons[ i ];
            if ( item != null )
            {
                foreach ( UITweener tween in item.GetComponentsInChildren<UITweener>() )
                {
                    tween.delay = fDelay;
                }

            }
        }

        // The delays have to be set before the tweens are played here.
        m_vTweens = Solmevio.Utils.RenrenorNGUITools.PlayTweenAll(true, gameObject, 0);
        for ( int i = 0; i < m_vTweens.Length; ++i )
        {
            if ( m_vTweens[ i ] != null )
            {
                // Setting the trigger to OnEnable makes these play tweens fire again when the
                // object is enabled.
                m_vTweens[ i ].trigger = AnimationOrTween.Trigger.OnEnable;
            }
        }
    }

    protected void CheckNewNotifications()
    {
        if (m_spriteNewsNotificationCenter != null)
        {
            bool hasNotifications = false;

            // The badge shows only when the manager singleton exists and reports unread items;
            // without a manager it is hidden.
            if ( Solmevio.Patterns.SingletonClass<Solmevio.NotificationCenter.NotificationManager>.HasInstance() && Solmevio.Patterns.SingletonClass<Solmevio.NotificationCenter.NotificationManager>.GetInstance().HasUnread() )
            {
                hasNotifications = true;
            }

            m_spriteNewsNotificationCenter.gameObject.SetActive(hasNotifications);
        }
    }

    protected void CheckNewReward()
    {
        if (m_spriteNewsRewardCenter != null)
        {
            bool hasNotifications = false;

            // The same rule applies to rewards: the badge is hidden unless a RewardManager
            // instance exists and has a reward.
            if (Solmevio.Patterns.SingletonClass<Solmevio.RewardCenter.RewardManager>.HasInstance() && Solmevio.Patterns.SingletonClass<Solmevio.RewardCenter.RewardManager>.GetInstance().HasReward())
            {
                hasNotifications = true;
            }

            m_spriteNewsRewardCenter.gameObject.SetActive(hasNotifications);
        }
    }

    public void OnClickRewardCenter()
    {
        UIPopupManager.OpenPopup<RewardCenterPopup>();
    }

    public void OnClickGameCenter()
    {
        // A logged-in player gets the social submenu toggled, which needs m_pToggleSocialMenu to
        // be assigned. Otherwise the login-state toggle is called instead.
        if ( GameSocialGameCenter.IsLoggedIn() == true )
        {
            m_pToggleSocialMenu.Toggle();
        }
        else
        {
            GameSocialGameCenter.ToggleGameCenterLoggedState();
        }
    }

    public void OnClickGameCenterDisconnect()
    {
        // Calls the same state toggle as the logged-out path of OnClickGameCenter.
        GameSocialGameCenter.ToggleGameCenterLoggedState();
    }

    public void OnClickGameCenterLeaderBoards()
    {
        GameSocialGameCenter.ShowLeaderboards();
    }

    public void OnClickGameCenterAchievements()
    {
        GameSocialGameCenter.ShowAchievements();
    }

    public void OnClickNotificationCenter()
    {
        UIPopupManager.OpenPopup<NotificationCenterPopup>();
    }

    public void OnClickPlayGame()
    {
        GameUtility.LoadGame();
    }

    public void OnClickSettings()
    {
        UIPopupManager.OpenPopup<SettingsPopup>();
    }

    public void OnClickStore()
    {
        UIPopupManager.OpenPopup<StorePopup>();
    }
    public void OnClickCollectables()
    {
        UIPopupManager.OpenPopup<CollectablesListPopup>();
    }

    public void OnClickDownloadMobile()
    {
        UIPopupManager.OpenPopup<DownloadMobilePopup>();
    }

    public void OnClickMoreGames()
    {
        GameUtility.ShowMoreGamesPopup();
    }

    public void StartViniciusAnim()
    {
        if (m_animVinicius != null)
        {
            // The object is activated before the trigger is set, so its Animator is active when it
            // receives "Show".
            m_animVinicius.gameObject.SetActive(true);
            m_animVinicius.SetTrigger("Show");
        }
    }

    public void HideVinicius()
    {
        if (m_animVinicius != null)
        {
            m_animVinicius.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles NEW, READ_ALL and CLEAR_ALL alike. The event payload is ignored and the badge is
    /// recomputed from the manager.
    /// </summary>
    protected void OnChangeNotification(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
    {
        CheckNewNotifications();
    }
    /// <summary>
    /// Handles reward NEW and REMOVE by recomputing the badge from RewardManager.
    /// </summary>
    protected void OnChangeReward(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
    {
        CheckNewReward();
    }
}
