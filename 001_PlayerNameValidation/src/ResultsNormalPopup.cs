/*
 * End-of-run results screen. Waking builds a SummaryData snapshot from GameManager and fills the
 * labels. The snapshot holds the distance, the best distance, the collected currencies and the
 * multiplier from an enabled double-coins power-up. Notification and reward events only set a
 * dirty flag, which Update resolves through CheckNews. Login and logout events refresh the
 * Facebook prompt. The show animation is a coroutine: it hides the panel, turns the final widget
 * values into tween end values, and plays the tween groups that match whether a bonus applies. It
 * then waits for the tweens and raises OnResultsAnimationEnded. While tweens play, back input
 * skips the animation instead of retrying.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.NotificationCenter;
using Solmevio.RewardCenter;
using Solmevio.Localization;
using Solmevio.Social.Facebook;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;

public class ResultsNormalPopup : GameBasePopup {
    [HeaderAttribute("Contents")]
    [SerializeField]
	[HeaderAttribute("ResultsNormalPopup")]
    [TooltipAttribute("active: show facebook stuff when not connected, deactive: show nothing")]
	protected UIRenrenorToggledObjects m_pToggleFacebook;

    [TooltipAttribute("The ! for both: RewardCenter and NotificationCenter.")]
    [SerializeField] protected UIRenrenorToggledObjects m_pToggleNewMessage;
	[SerializeField] protected Transform m_tContentRewardCenter;
    [SerializeField] protected Transform m_tContentNotificationCenter;

	[HeaderAttribute("Summary")]
	[SerializeField] protected UIRenrenorLabel m_labelDistanceCurrent;
	[SerializeField] protected UIRenrenorLabel m_labelDistanceBest;
    [SerializeField] protected UIRenrenorButton m_buttonSkip;
    [SerializeField] protected UIRenrenorToggledObjects m_pToggleNewRecord;
    [SerializeField] protected UIRenrenorLabel m_labelMultiplier;

	[HeaderAttribute("Hard")]
	[SerializeField] protected UIViewCurrency m_pCurrencyHard;
	[SerializeField] protected UIViewCurrency m_pCurrencyHardBonus;

 	[HeaderAttribute("Soft")]
	[SerializeField] protected UIViewCurrency m_pCurrencySoft;
	[SerializeField] protected UIViewCurrency m_pCurrencySoftBonus;

	[HeaderAttribute("Animations")]
    [TooltipAttribute("animation group to play in any condition.")]
    [SerializeField] protected int m_iAnimationGroupAlways;
    [TooltipAttribute("animation group to play only if collect bonus is not applied")]
    [SerializeField] protected int m_iAnimationGroupWithoutBonus;
    [TooltipAttribute("animation group to play only if collect bonus is in effect")]
    [SerializeField] protected int m_iAnimationGroupBonusOnly;
    [TooltipAttribute("animation group to play only if collect bonus is in effect, and will not use the Current value as Final value.")]
    [SerializeField] protected int m_iAnimationGroupBonusOnlyNotFinal;

	protected RenrenorContentSwitch m_pSummaryContentSwitch;
    protected SummaryData m_pSummaryData;
	
	/// <summary>
	/// Set by the news event handlers and consumed in Update, so several events in one frame cause
	/// only one CheckNews.
	/// </summary>
	protected bool m_bChangedNews;

	/// <summary>
	/// This list is non-null only between the start of tween playback and its end.
	/// IsAnimatingResults and SkipAnimation rely on that.
	/// </summary>
	protected List<UITweener> m_lPlayingTween;
	/// <summary>
	/// Reset each time the animation starts, so SkipAnimation acts at most once per showing.
	/// </summary>
	protected bool m_bAlreadySkipped;

	protected override void Update() {
		base.Update();

		if(m_bChangedNews) {
			CheckNews();
			m_bChangedNews = false;
		}
	}

	protected override void OnWake(){
		base.OnWake();

		// The skip button starts disabled. StartShowAnimation enables it only once the tweens are
		// playing.
		SummaryData pNewSummaryData = CreateDefaultData();
		SetSummaryData(pNewSummaryData);

		if(m_buttonSkip != null) {
			m_buttonSkip.isEnabled = false;
		}

        RenrenorTriggerManager.AddEvent((Enum)NOTIFICATION_EVENT.NOTIFICATION_ALL_ITEM, OnChangeNews);
        RenrenorTriggerManager.AddEvent((Enum)NOTIFICATION_EVENT.NOTIFICATION_ITEM_IGNORED, OnChangeNews);
        RenrenorTriggerManager.AddEvent((Enum)NOTIFICATION_EVENT.NOTIFICATION_ADD_ITEM, OnChangeNews);
        RenrenorTriggerManager.AddEvent((Enum)REWARD_EVENT.REWARD_ADD_ITEM, OnChangeNews);
        RenrenorTriggerManager.AddEvent((Enum)REWARD_EVENT.REWARD_ALL_ITEM, OnChangeNews);
        RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGIN", OnFacebookChange);
        RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGOUT", OnFacebookChange);

        // Clears the flag and checks at once, so the badge and content are correct on the first
        // frame rather than only after the next event.
        m_bChangedNews = false;
        CheckNews();
	}

    protected override void AfterWake() {
        base.AfterWake();
    }

	
	protected override void OnClose() {
		base.OnClose();

        RenrenorTriggerManager.RemoveEvent(this);
	}

	protected override void OnSleep() {
		base.OnSleep();
	}

    protected override void DoShowAnimation() {
        DoCustomAnimation();
    }

    protected override void DoHideAnimation() {
        base.DoHideAnimation();
    }

	/// <summary>
	/// During the animation, back skips the animation. Afterwards it behaves like the Retry button.
	/// </summary>
	protected override void OnInputBack() {
		if(IsAnimatingResults()) {
			SkipAnimation();
		}
		else {
			DoRetry();
		}
	}

	public void OnClickRewardCenter() {
        UIPopupManager.OpenPopup<RewardCenterPopup>();
	}

	public void OnClickNotificationCenter() {
        UIPopupManager.OpenPopup<NotificationCenterPopup>();
	}

	public void OnClickHome() {
		DoGoBackHome();
	}

	public void OnClickStore() {
		UIPopupManager.OpenPopup<StorePopup>();
	}

	public void OnClickRetry() {
		DoRetry();
	}

    public void OnClickSkip() {
        SkipAnimation();
    }

    public void OnClickShare() {
        DoShareDistance();
    }

	public void OnClickHardCurrency() {
		StorePopup pStore = UIPopupManager.OpenPopup<StorePopup>();
        if(pStore != null) {
		    pStore.SetTab(StorePopup.SECTION.IAP);
        }
	}

    public void OnClickDownloadMobile() {
        UIPopupManager.OpenPopup<DownloadMobilePopup>();
    }

    /// <summary>
    /// A null argument is stored but leaves every widget unchanged. Each bonus widget is made
    /// active exactly when HasBonus is true, which undoes any earlier SetBonusVisible(false).
    /// </summary>
    public void SetSummaryData(SummaryData pSummaryData){
    	m_pSummaryData = pSummaryData;
		if(pSummaryData != null) {
		    if(m_labelDistanceCurrent != null) {
			    m_labelDistanceCurrent.text = RenrenorGeneralUtility.ThousandFormat(pSummaryData.GetDistance());
		    }

		    if(m_labelDistanceBest != null) {
			    m_labelDistanceBest.text = RenrenorGeneralUtility.ThousandFormat(pSummaryData.GetDistanceBest());
		    }

            if(m_pToggleNewRecord != null) {
                m_pToggleNewRecord.SetToggle(pSummaryData.IsNewRecord());
            }

            if(m_pCurrencySoft != null) {
                m_pCurrencySoft.SetCurrencyValue(pSummaryData.GetTotalCurrencySoft());
            }

            if(m_pCurrencySoftBonus != null) {
                bool bShow = false;
                if(pSummaryData.HasBonus()) {
                    bShow = true;
                    m_pCurrencySoftBonus.SetCurrencyValue(pSummaryData.GetBonusCurrencySoft());
                }

                m_pCurrencySoftBonus.gameObject.SetActive(bShow);
            }

            if(m_labelMultiplier != null) {
                // The localized template's "<Bonus>" token is replaced by the multiplier in
                // general format, for example 2 becomes "2" and 1.5 becomes "1.5".
                m_labelMultiplier.text = Lokaki.GetText("UI_MULTIPLIER").Replace("<Bonus>",pSummaryData.GetMultiplier().ToString("G"));
            }

            if(m_pCurrencyHard != null) {
                m_pCurrencyHard.SetCurrencyValue(pSummaryData.GetTotalCurrencyHard());
            }

            if(m_pCurrencyHardBonus != null) {
                bool bShow = false;
                if(pSummaryData.HasBonus()) {
                    bShow = true;
                    m_pCurrencyHardBonus.SetCurrencyValue(pSummaryData.GetBonusCurrencyHard());
                }

                m_pCurrencyHardBonus.gameObject.SetActive(bShow);
            }
        }
    }

    public SummaryData GetSummaryData() {
        return m_pSummaryData;
    }

    /// <summary>
    /// Reapplies the stored snapshot. The show coroutine calls it so that widgets hold their final
    /// values before those values become tween end values, and SkipAnimation calls it after jumping
    /// tweens to their ends.
    /// </summary>
    public void Refresh() {
        SetSummaryData(m_pSummaryData);
    }

    public void SetBonusVisible(bool bVisible) {
        if(m_pCurrencySoftBonus != null) {
            m_pCurrencySoftBonus.gameObject.SetActive(bVisible);
        }

        if(m_pCurrencyHardBonus != null) {
            m_pCurrencyHardBonus.gameObject.SetActive(bVisible);
        }
    }

	/// <summary>
	/// Created lazily with the notification-center and reward-center contents. CheckNews enables
	/// one of the two.
	/// </summary>
	protected RenrenorContentSwitch GetSummaryContentSwitch(){
		if(m_pSummaryContentSwitch == null) {
			m_pSummaryContentSwitch = new RenrenorContentSwitch();
            m_pSummaryContentSwitch.Add(m_tContentNotificationCenter);
            m_pSummaryContentSwitch.Add(m_tContentRewardCenter);
		}

		return m_pSummaryContentSwitch;
	}

    /// <summary>
    /// Each step runs in the previous step's callback: the more-games popup, then the download
    /// popup (each with its own cooldown), then LoadGame.
    /// </summary>
    protected void DoRetry() {
        CloseAndDoSomething(delegate () {
            GameUtility.ShowMoreGamesPopupWithCooldown(delegate() {
                GameWebPlatformUtility.ShowDownloadPopupWithCooldown(delegate() {
                    GameUtility.LoadGame();
                });
            });
        });
    }

    /// <summary>
    /// When logged in, shares the run distance right away. When not logged in, it only registers a
    /// one-shot OnSyncAccountFinish listener that calls this method again. With no Facebook object,
    /// nothing happens.
    /// </summary>
    protected void DoShareDistance() {
        RenrenorFacebook pFacebook = RenrenorDirect.Facebook;
        if(pFacebook != null) {
            if(pFacebook.IsLogged()) {
                if(m_pSummaryData != null) {
                    GameUtility.ShareFacebookScore(m_pSummaryData.GetDistance());
                }
            }
            else {
                RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSyncAccountFinish, OnSyncAccountFinishFromShareButton, TRIGGER_TIMING.ONCE);
            }
        }
    }

    protected void DoGoBackHome() {
        CloseAndDoSomething(delegate() {
            GameCycle.QuitGame();

            // Needed to full redraw the menu at once. Otherwise it creates a delay on opening.
            UIWindowManager.OpenWindow<MainMenuWindow>();
        });
    }

	protected void OnChangeNews(RenrenorTriggerEvent pEvent) {
		m_bChangedNews = true;
	}

	protected void OnFacebookChange(RenrenorTriggerEvent pEvent) {
		CheckFacebook();
	}

    protected void OnSyncAccountFinishFromShareButton(RenrenorTriggerEvent pEvent) {
        // A false result drops the share. A true result retries, and if the user is still not
        // logged in, that retry registers another one-shot listener.
        bool bResult = pEvent.GetParam<bool>();
        if(bResult) {
            DoShareDistance();
        }
    }

	/// <summary>
	/// The prompt is shown only when the Facebook object exists and the user is not logged in, so a
	/// null Facebook object hides it.
	/// </summary>
	protected void CheckFacebook() {
		if(m_pToggleFacebook != null) {
			bool bShowFacebook = false;
			if(RenrenorDirect.Facebook != null) {
				if(!RenrenorDirect.Facebook.IsLogged()) {
					bShowFacebook = true;
				}
			}

            m_pToggleFacebook.SetToggle(bShowFacebook);
		}
	}

	/// <summary>
	/// Unread notifications take priority over pending rewards. For example, with no unread
	/// notifications and one reward, the reward content opens and the badge is on.
	/// </summary>
	protected void CheckNews() {
        Transform tOpenContent = null;

        // Priorities: notification center, reward center.
		if(tOpenContent == null && m_tContentNotificationCenter != null && SingletonClass<NotificationManager>.GetInstance().HasUnread()) {
            tOpenContent = m_tContentNotificationCenter;
		}

        if(tOpenContent == null && m_tContentRewardCenter != null && SingletonClass<RewardManager>.GetInstance().HasReward()) {
            tOpenContent = m_tContentRewardCenter;
		}

		if(m_pToggleNewMessage != null) {
			if(tOpenContent != null) {
				m_pToggleNewMessage.SetToggle(true);
			}
			else {
				m_pToggleNewMessage.SetToggle(false);
			}
		}

        // With no news at all the badge is off, but the notification content is still chosen as
        // the default so that one content is always enabled.
        if(tOpenContent == null) {
            tOpenContent = m_tContentNotificationCenter;
        }
        GetSummaryContentSwitch().SetEnabled(tOpenContent);
    }

    /// <summary>
    /// The multiplier stays 0 unless the double-coins power-up is enabled, in which case it takes
    /// that power-up's value. Both 0 and 1 mean no bonus, and the totals treat them as 1.
    /// </summary>
    protected SummaryData CreateDefaultData() {
        SummaryData pSummaryData = new SummaryData();

        pSummaryData.m_iDistanceBest = GameManager.GetBestRunBeforeFinish();
        pSummaryData.m_iDistanceCurrent = GameManager.Distance;
        pSummaryData.m_iCollectedCurrencySoft = GameManager.SoftCurrency;
        pSummaryData.m_iCollectedCurrencyHard = GameManager.HardCurrency;

        pSummaryData.m_fMultiplier = 0.00f;
        if(GameManager.Player != null && GameManager.Player.PowerUpsController) {
            PowerUpBehaviour pDoubleCoinsRun = GameManager.Player.PowerUpsController.GetPowerup(PowerUpName.DoubleCoinsRun);
            pSummaryData.m_fMultiplier = pDoubleCoinsRun != null && pDoubleCoinsRun.IsEnabled ? pDoubleCoinsRun.PowerupValue : 0.00f;
        }
        return pSummaryData;
    }

    public void DoCustomAnimation() {
    	StartCoroutine(StartShowAnimation());
    }

    public IEnumerator StartShowAnimation() {
        // Alpha 0 hides the popup while its tweens are prepared, without deactivating it.
        GetPanel().alpha = 0;

        yield return null; // Wait a frame to let all the called events to finish.

        Refresh();

        #region Get all tweens grouped by start time, and set the end value to the current value.
        // Collects the tweens under this popup and, because Refresh has just run, can capture the
        // final widget state as their end values.
        UITweener[] vAllTweens = gameObject.GetComponentsInChildren<UITweener>();
        List<UITweener> lTweenEnd = new List<UITweener>(vAllTweens.Length);

        Array.Sort(vAllTweens, (UITweener x, UITweener y)=>{return x.delay.CompareTo(y.delay);});

        bool bHasBonus = m_pSummaryData.HasBonus();
        for(int iTween = 0; iTween < vAllTweens.Length; ++iTween) {
            UITweener pTarget = vAllTweens[iTween];

            // Tweens in the not-final group keep their configured end value instead of the current
            // widget value.
            if(pTarget.tweenGroup != m_iAnimationGroupBonusOnlyNotFinal) {
                pTarget.SetEndToCurrentValue();
            }
        }

        // Re-sorted by descending delay, so the start loop below visits tweens with the longest
        // delay first.
        Array.Sort(vAllTweens, (UITweener x, UITweener y)=>{return y.delay.CompareTo(x.delay);});
        yield return null; // Wait a frame to let all the tween take the new end values.
        #endregion

        #region Start the tweens
        m_lPlayingTween = new List<UITweener>(vAllTweens.Length);
        m_bAlreadySkipped = false;

        for(int iTween = 0; iTween < vAllTweens.Length; ++iTween) {
            UITweener pTarget = vAllTweens[iTween];
            int iGroup = pTarget.tweenGroup;

            // Tri-state choice. Null means the tween is not played. True means it plays and is
            // sampled at 0, so its widget starts from the beginning. False means it plays and is
            // remembered in lTweenEnd to be reset afterwards. For example, with a multiplier of 2
            // HasBonus is true, so Always and BonusOnly tweens get true, BonusOnlyNotFinal tweens
            // get false, and WithoutBonus tweens are skipped.
            bool? bPlayFirst = null;

            if(iGroup == m_iAnimationGroupAlways) {
                bPlayFirst = true;
            }
            else if(bHasBonus) {
                if(iGroup == m_iAnimationGroupBonusOnly) {
                    bPlayFirst = true;
                }
                else if(iGroup == m_iAnimationGroupBonusOnlyNotFinal) {
                    bPlayFirst = false;
                }
            }
            else if(iGroup == m_iAnimationGroupWithoutBonus) {
                bPlayFirst = true;
            }

            if(bPlayFirst.HasValue) {
                pTarget.ResetToBeginning();
                pTarget.Play();

                if(bPlayFirst.Value) {
                    pTarget.Sample(0.0f, false);
                }
                else {
                    lTweenEnd.Add(pTarget);
                }

                m_lPlayingTween.Add(pTarget);
            }
        }
        #endregion

        GetPanel().alpha = 1;// Show all. Using the alpha because the activate calls the Wake.

        // Waiting last frame to let the all the popup to wake up.
        yield return null;

        // OnShow runs here when a skip button exists, and otherwise only after the tweens finish.
        // The skip button is enabled only for the playback period.
        if(m_buttonSkip != null) {
            m_buttonSkip.isEnabled = true;
            OnShow();
        }

        yield return new WaitFinishTween<UITweener>(m_lPlayingTween);

        #region Get the bonus tween to be used with currency, so it people see the bonus.

        // Returns each not-final tween to its start sample and then hides the bonus widgets. The
        // totals keep their multiplied values.
        for(int i = 0; i < lTweenEnd.Count; ++i) {
            if(lTweenEnd[i] != null) {
                lTweenEnd[i].Sample(0.0f, true);
            }
        }

        SetBonusVisible(false);
        #endregion

        // From here IsAnimatingResults is false, so back input retries instead of skipping.
        m_lPlayingTween = null; // No tween are playing.


        if(m_buttonSkip != null) {
            m_buttonSkip.isEnabled = false;
        }
        else {
            OnShow();
        }

        // Raised at the end of every showing, whether or not the animation was skipped.
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnResultsAnimationEnded);
    }

    public bool IsAnimatingResults() {
        bool bRet = false;
        if(m_lPlayingTween != null) {
            bRet = true;
        }

        return bRet;
    }

    /// <summary>
    /// Only the first call per showing has any effect. Tweens in the not-final group get
    /// StartAfter(0.5f). Every other playing tween is sampled at its end and disabled, and Refresh
    /// then reapplies the summary values. A call made while nothing is playing still uses up the
    /// skip until the next animation starts.
    /// </summary>
    public void SkipAnimation() {
        if(m_bAlreadySkipped) {
            return;
        }
    
        m_bAlreadySkipped = true;

        if(m_lPlayingTween != null) {
            for(int i = 0; i < m_lPlayingTween.Count; ++i) {
                UITweener pTween = m_lPlayingTween[i];

                if(pTween.tweenGroup == m_iAnimationGroupBonusOnlyNotFinal) {
                    pTween.StartAfter(0.5f);
                }
                else {
                    pTween.Sample(1f, true);
                    pTween.enabled = false;
                }
            } 

            Refresh();
        }
    }

    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class SummaryData {
        public string DebuggerDisplay{
            get {
                return string.Format("Run:{0}m, +{1}SC, +{2}HC",
                    m_iDistanceCurrent,
                    m_iCollectedCurrencySoft,
                    m_iCollectedCurrencyHard);
            }
        }

        public int m_iDistanceCurrent;
        public int m_iDistanceBest;
        public float m_fMultiplier;

        public int m_iCollectedCurrencyHard;
        public int m_iCollectedCurrencySoft;

        public int GetDistance() {
            return m_iDistanceCurrent;
        }

        public int GetDistanceBest() {
            return m_iDistanceBest;
        }

        public float GetMultiplier() {
            return m_fMultiplier;
        }

        /// <summary>
        /// The comparison is strict, so matching the previous best is not a new record. The best
        /// distance is taken before the run is finished.
        /// </summary>
        public bool IsNewRecord() {
            return m_iDistanceCurrent > m_iDistanceBest;
        }

        public bool HasBonus() {
            // Only a multiplier above 1 counts as a bonus, so both the no-power-up value 0 and 1
            // give none.
            return m_fMultiplier > 1.00f;
        }

        public int GetBonusCurrencyHard() {
            // The bonus is the collected amount times (multiplier − 1), rounded. For example, 30
            // with a multiplier of 1.5 gives 15. RoundToInt sends exact halves to the even
            // integer.
            return Mathf.RoundToInt(m_iCollectedCurrencyHard * (m_fMultiplier - 1.00f));
        }

        public int GetBonusCurrencySoft() {
            return Mathf.RoundToInt(m_iCollectedCurrencySoft * (m_fMultiplier - 1.00f));
        }

        public int GetTotalCurrencySoft() {
            // The multiplier is floored at 1, so a multiplier of 0 keeps the collected amount. For
            // example, 30 soft currency with a multiplier of 1.5 gives a total of 45.
            return Mathf.RoundToInt(m_iCollectedCurrencySoft * Mathf.Max(1.00f,m_fMultiplier));
        }

        public int GetTotalCurrencyHard() {
            return Mathf.RoundToInt(m_iCollectedCurrencyHard * Mathf.Max(1.00f,m_fMultiplier));
        }
    }
}
