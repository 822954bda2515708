/*
 * Runs a queue of tutorial steps in a popup and shows one step at a time, each with an optional
 * message, a dimmed focus background, arrows, pause control and an input-blocking background.
 * Steps are queued with AddTutorialStep or Open(settings), and Open refuses to show while the
 * queue is empty. Finish takes the step at the head of the queue into SetTutorialStep, or closes
 * the popup when nothing is left; OnSleep then reports the last group as completed and runs the
 * queued sleep callbacks. A step ends by tap, by one of its finishing trigger events, by a timed
 * auto-finish or auto-cancel, or by back input according to its back action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Utils;

public class TutorialPopup : UIPopup
{
    /// <summary>
    /// Assigned to the arrow sprite pool's m_PoolName in Awake.
    /// </summary>
    public const string POOL_NAME_ARROWS = "TutorialArrowPool";

    [SerializeField][Header("TutorialPopup")] protected UIWidget m_tContent;
    [SerializeField] protected UIWidget m_pBackground;
    [SerializeField] protected UISprite m_spriteBackground;
    [SerializeField] protected UIRenrenorLabel m_labelDescription;
    [SerializeField] protected UIWidget m_tMessage;
    [SerializeField] protected Solmevio.Spawnpool.SpawnPool m_poolSpriteArrow;

    /// <summary>
    /// Pending steps in display order; index 0 is the next step and Finish removes it from the
    /// front. The step on screen is held in m_pCurrentTutorial, not in this list.
    /// </summary>
    protected readonly List<TutorialSettings> m_lTutorialsToShow = new List<TutorialSettings>();
    /// <summary>
    /// When set, it decides IsAnimatingDialogueContent in place of the label tweeners.
    /// </summary>
    protected TypewriterEffect m_pLabelDescriptionEffect;
    /// <summary>
    /// Fetched once from the description label, the first time non-empty text is set.
    /// </summary>
    protected UITweener[] m_vLabelTweener;
    protected TutorialSettings m_pCurrentTutorial;
    /// <summary>
    /// Set only when Finish closes after the final step; OnSleep consumes it to report completion
    /// and then clears it.
    /// </summary>
    protected TutorialSettings m_pLastTutorial;
    /// <summary>
    /// Multicast callback that OnSleep invokes once and then resets, so each added action fires on
    /// a single sleep.
    /// </summary>
    protected System.Action m_delOnSleep;
    /// <summary>
    /// Background sprite alpha captured in Awake; the shadow fades in to this value, not to 1.
    /// </summary>
    protected float m_fStartAlpha;
    /// <summary>
    /// Restarted whenever the dialogue animation ends. Step finishes a tap-ended step only after
    /// this has run longer than the server's minimum wait after text.
    /// </summary>
    protected RenrenorStopwatch m_pTimerSkip;

    #region <PanelManager>
    protected override void Awake()
    {
        base.Awake();
        this.m_pTimerSkip = new RenrenorStopwatch();
        if (this.m_poolSpriteArrow != null)
        {
            this.m_poolSpriteArrow.m_PoolName = TutorialPopup.POOL_NAME_ARROWS;
        }
        if (this.m_spriteBackground != null)
        {
            // Captured before any fade changes the alpha, so it keeps the alpha set on the sprite.
            this.m_fStartAlpha = this.m_spriteBackground.alpha;
        }
    }

    public override void Open()
    {
        if(this.IsOpen() == false)
        {
            // Only the queue is checked here; with no queued step the popup stays closed and a
            // warning is logged.
            if(this.m_lTutorialsToShow.Count > 0)
            {
                base.Open();
            }
            else
            {
                Debug.LogWarning("Can't Open a TutorialPopup without Tutorial Settings! (use AddTutorialStep)");
            }
        }
    }

    protected override void DoShowAnimation()
    {
        StartCoroutine(this._DoShowAnimation());
    }

    protected override void DoHideAnimation()
    {
        StartCoroutine(this._DoHideAnimation());
    }

    protected override void OnWake()
    {
        // Hide the message and shadow and clear the text, so nothing from a previous run shows
        // before the first step is applied.
        this.SetMessageVisible(false);
        this.SetBackgroundShadowVisible(false);
        this.SetMessageText(string.Empty);
        if (this.m_lTutorialsToShow.Count > 0)
        {
            // Only the first queued step's group is reported as started here; a null entry skips
            // the event.
            TutorialSettings data = this.m_lTutorialsToShow[0];
            if (data != null)
            {
                var sTutorialGroupName = TutorialSettingsFactory.GetTutorialGroupName(data);
                RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialStarted, sTutorialGroupName);
            }
        }

        // Lets OnPopupAfterWake react to other panels waking while this popup is open.
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_AFTER_WAKE, OnPopupAfterWake);

        base.OnWake();
    }
    protected override void AfterWake()
    {
        base.AfterWake();
        // No step is active yet, so Finish takes the first queued one. Example: Open with three
        // steps, then wake, then step 1 goes to SetTutorialStep and two stay queued.
        if (this.m_pCurrentTutorial == null)
        {
            this.Finish();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        RenrenorTriggerManager.RemoveEvent(this);
    }

    protected override void OnSleep()
    {
        base.OnSleep();
        // Null unless the last step was finished by Finish, so a completion event fires once per
        // finished run.
        if (this.m_pLastTutorial != null)
        {
            this.m_pLastTutorial.SetFocus(false);
            var sTutorialGroupName = TutorialSettingsFactory.GetTutorialGroupName(this.m_pLastTutorial);
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialCompleted, sTutorialGroupName);
            this.m_pLastTutorial = null;
        }
        if(this.m_delOnSleep != null)
        {
            this.m_delOnSleep();
            this.m_delOnSleep = null;
        }
    }

	public override Color GetShadowColor()
	{
        // Fully transparent (the Vector4 converts to Color), so the base popup adds no tint;
        // dimming comes from m_spriteBackground.
        return new Vector4(0, 0, 0, 0);
	}

    protected override Vector3 GetInitialSize()
    {
        return Vector3.one;
    }

    protected override bool IsBackInputEnabled()
    {
        // Back input is disabled only for Ignore. Default leaves it enabled, and
        // OnClickCloseButton then treats Default as Ignore.
        if(this.m_pCurrentTutorial != null)
        {
            if(this.m_pCurrentTutorial.GetBackAction() == TutorialSettings.BACK_ACTION.Ignore)
            {
                return false;
            }
        }

        return true;
    }

    protected override void OnInputBack()
    {
        this.OnClickCloseButton();
    }

    protected override void OnClickCloseButton()
    {
        if(this.m_pCurrentTutorial != null)
        {
            TutorialSettings.BACK_ACTION eBackAction = this.m_pCurrentTutorial.GetBackAction();
            // Default and Ignore both end in the exit-game confirmation. Skip goes through Step,
            // which may only end the text animation or do nothing on a step that doesn't end with
            // a tap.
            if(eBackAction == TutorialSettings.BACK_ACTION.Default)
            {
                eBackAction = TutorialSettings.BACK_ACTION.Ignore;
            }

            if(eBackAction == TutorialSettings.BACK_ACTION.Skip)
            {
                this.Step();
            }
            else if(eBackAction == TutorialSettings.BACK_ACTION.Finish)
            {
                this.Finish();
            }
            else
            {
                GameUtility.ShowConfirmExitGamePopup();
            }
        }
    }

    protected void OnShow()
    {
        this.OnShow(null);
    }
    #endregion

    #region <TutorialPopup>
    public void Open(TutorialSettings[] vSettings)
    {
        // Queued first so Open's non-empty check passes.
        this.AddTutorialStep(vSettings);
        this.Open();
    }

    public void OnClickBackground()
    {
        // The click event is raised even when the tap does not advance the tutorial.
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnClickButton);
        if (m_pCurrentTutorial != null)
        {
            // Only message steps and tap-ended steps react to a background tap; Step decides
            // whether to skip the animation or finish.
            if (this.m_pCurrentTutorial.HasMessage() || this.m_pCurrentTutorial.EndsWithTap())
            {
                this.Step();
            }
        }
    }

    /// <summary>
    /// Clears all pending tutorial steps and finishes the current one.
    /// </summary>
    public void Clear()
    {
        // The queue is emptied first so Finish finds no next step and closes the popup.
        this.m_lTutorialsToShow.Clear();
        this.Finish();
    }

    /// <summary>
    /// Adds the tutorial step (tutorial settings).
    /// </summary>
    /// <param name="vSettings">Settings.</param>
    public void AddTutorialStep(params TutorialSettings[] vSettings)
    {
        if(vSettings == null)
        {
            return;
        }

        if(vSettings.Length <= 0)
        {
            return;
        }

        if (this.IsOpen() == true)
        {
            // Open and idle (no current step, empty queue) means the popup is waiting, so Finish
            // starts the first new step at once. Otherwise the new steps just wait behind the
            // current one.
            bool bFinishAfterAdd = (this.m_pCurrentTutorial == null && this.m_lTutorialsToShow.Count == 0);
            this.m_lTutorialsToShow.AddRange(vSettings);
            if(bFinishAfterAdd == true)
            {
                this.Finish();
            }
        }
        else
        {
            this.m_lTutorialsToShow.AddRange(vSettings);
        }
    }

    /// <summary>
    /// Sets the tutorial step.
    /// </summary>
    public void SetTutorialStep(TutorialSettings pSettings)
    {
        if (pSettings != null)
        {
			// The current step is remembered before the start delegate runs. If the delegate
			// changes the current step, for example by calling Finish, this call returns without
			// touching the newer state, including the assignment at the end.
			TutorialSettings pLastTutorial = this.m_pCurrentTutorial;

            pSettings.DoStartDelegate();

            if(!object.ReferenceEquals(pLastTutorial, this.m_pCurrentTutorial))
            {
                return;
            }

            // The previous step's finishing-trigger handler is dropped before the new events are
            // subscribed, so OnFinishEvent only answers the current step's triggers.
            RenrenorTriggerManager.RemoveEvent(this.OnFinishEvent);
            if (pSettings.HasTutorialFinishingTrigger() == true)
            {
                string[] vEvents = pSettings.GetTutorialFinishingTrigger();
                for (int i = 0; i < vEvents.Length; i++)
                {
                    RenrenorTriggerManager.AddEvent(vEvents[i], this.OnFinishEvent);
                }
            }

            if (pSettings.HasArrow() == true)
            {
                this.InitArrowPool();
            }

            // Pause wins if both flags are set; with neither set, the pause state stays as it was.
            if(pSettings.IsPause() == true)
            {
                TutorialHelper.SetPause(true);
            }
            else if (pSettings.IsUnpause() == true)
            {
                TutorialHelper.SetPause(false);
            }

			// The background catches input only for tap-ended or input-locking steps; otherwise
			// clicks reach the UI underneath.
			if( pSettings.EndsWithTap() || pSettings.IsLockInput() )
            {
                this.SetBackgroundEnabled(true);
			}
			else
			{
				this.SetBackgroundEnabled( false );
			}

            pSettings.SetArrowsVisible(true);


			// Both coroutines check after the wait that this step is still current, so a timer
			// from an earlier step does nothing. Auto-cancel waits with WaitForSeconds, which
			// follows Time.timeScale.
			if( pSettings.IsAutoFinish() )
            {
                StartCoroutine(this.ScheduleFinishTutorial(pSettings));
            }

			if( pSettings.IsAutoCancel() )
            {
                StartCoroutine(this.ScheduleCancelTutorial(pSettings));
            }

			{
				// The message and shadow are only switched on here; Finish hides them when the
				// next step lacks them.
				if ( pSettings.HasMessage() == true )
			    {
					this.SetMessageVisible( true );
					this.SetMessageOffset(pSettings.m_vMessageOffset);
					this.SetMessageText(pSettings.GetMessage());
			    }

				if(pSettings.HasFocus() == true)
				{
					this.SetBackgroundShadowVisible(true);
				}
			}

			#region Report
			// Completed and started events fire only when both group names are non-null and
			// differ, so consecutive steps of the same group report nothing.
			string sOldTutorialName = TutorialSettingsFactory.GetTutorialGroupName(pLastTutorial);
			string sNewTutorialName = TutorialSettingsFactory.GetTutorialGroupName(pSettings);
			if(sOldTutorialName != sNewTutorialName && sNewTutorialName != null && sOldTutorialName != null)
			{
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialCompleted, sOldTutorialName);
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialStarted, sNewTutorialName);
			}

			#endregion 
        }
        // Also runs for a null argument, which clears the current step.
        this.m_pCurrentTutorial = pSettings;
    }

    public void Step()
    {
        // Works in two phases: the first tap completes the text animation, and a later tap
        // finishes the step once the minimum wait has passed. Example: minimum 0.5 s; a tap 0.3 s
        // after the text ends is ignored, and a tap at 0.6 s finishes it.
        if(this.IsAnimatingDialogueContent() == true)
        {
            this.EndAnimatingDialogueContent();
        }
        else if(this.m_pCurrentTutorial != null && this.m_pCurrentTutorial.EndsWithTap())
        {
            float fTimeBlock = GameServerDefs.GetData().GetTutorialMinWaitAfterText();
            if(this.m_pTimerSkip.GetTimePast() > fTimeBlock)
            {
                this.Finish();
            }
        }
    }

    /// <summary>
    /// Finish the current TutorialSetting. If there is no one anymore, close the Tutorial
    /// </summary>
    public bool Finish()
    {
        bool bFinished = false;

        TutorialSettings pNextTutorial = null;

        if(this.m_pCurrentTutorial != null)
        {
            // True only when a step was active; a call with no current step can still start a
            // queued one.
            bFinished = true;
            this.EndAnimatingDialogueContent();
            this.m_pCurrentTutorial.SetArrowsVisible(false);
            this.m_pCurrentTutorial.DoEndDelegate();
        }

        if (this.m_lTutorialsToShow.Count > 0)
        {
            pNextTutorial = this.m_lTutorialsToShow[0];
        }

        if (this.m_pCurrentTutorial != null)
        {
            // Last step: the message and shadow fade out. Otherwise focus moves to the next step
            // and only the parts whose visibility changes are faded.
            if (pNextTutorial == null)
            {
                if (this.m_pCurrentTutorial.HasMessage())
                {
                    this.SetMessageVisible(false, true);
                }

                if (this.m_pCurrentTutorial.HasFocus())
                {
                    this.SetBackgroundShadowVisible(false, true);
                }
            }
            else
            {
                this.m_pCurrentTutorial.SetFocus(false);
                pNextTutorial.SetFocus(true);

                if (pNextTutorial.HasMessage() != this.m_pCurrentTutorial.HasMessage())
                {
                    this.SetMessageVisible(pNextTutorial.HasMessage(), true);
                }

                if (pNextTutorial.HasFocus() != this.m_pCurrentTutorial.HasFocus())
                {
                    this.SetBackgroundShadowVisible(pNextTutorial.HasFocus(), true);
                }
            }
        }

        if (pNextTutorial != null)
        {
            // Removed before SetTutorialStep so that a Finish re-entered from the start delegate
            // sees the step after it.
            this.m_lTutorialsToShow.RemoveAt(0);
            this.SetTutorialStep(pNextTutorial);
        }
        else if (this.m_pCurrentTutorial != null)
        {
            // No step follows: remember this one for OnSleep's completion report, then close. With
            // neither a current nor a next step, nothing happens.
            this.m_pLastTutorial = this.m_pCurrentTutorial;
            this.m_lTutorialsToShow.Clear();
            this.m_pCurrentTutorial = null;
            this.Close();
        }

        return bFinished;
    }

    /// <summary>
    /// Finish the given tutorial step.
    /// </summary>
    /// <param name="sName">S name.</param>
    public bool Finish(string sName)
    {
        if(this.m_pCurrentTutorial == null)
        {
            return false;
        }

        // Empty names never match, even when both are empty.
        if(string.IsNullOrEmpty(sName) == true || string.IsNullOrEmpty(this.m_pCurrentTutorial.m_sName) == true)
        {
            return false;
        }

        if(this.m_pCurrentTutorial.m_sName == sName)
        {
            return this.Finish();
        }

        return false;
    }

    public string GetCurrentTutorialName()
    {
        if(this.m_pCurrentTutorial != null)
        {
            return this.m_pCurrentTutorial.m_sName;
        }

        return null;
    }

    /// <summary>
    /// While the show animation runs, no step may be current yet, so the head of the queue is used.
    /// </summary>
    protected TutorialSettings GetFirstTutorial()
    {
        if(this.m_pCurrentTutorial != null)
        {
            return this.m_pCurrentTutorial;
        }

        if(this.m_lTutorialsToShow.Count > 0  && this.m_lTutorialsToShow[0] != null)
        {
            return this.m_lTutorialsToShow[0];
        }

        return null;
    }

    protected IEnumerator ScheduleFinishTutorial(TutorialSettings pSetting)
    {
        if(pSetting != null)
        {
            // Runs only when the step is still current after the wait.
            yield return new WaitForSecondsRealTime(pSetting.m_fAutoFinish);

            if(object.ReferenceEquals(this.m_pCurrentTutorial, pSetting))
            {
                this.Finish();
            }
        }

        yield break;
    }

    protected IEnumerator ScheduleCancelTutorial(TutorialSettings pSetting)
    {
        if(pSetting != null)
        {
            yield return new WaitForSeconds(pSetting.m_fAutoCancel);

            if(object.ReferenceEquals(this.m_pCurrentTutorial, pSetting))
            {
                this.Clear();
            }
        }

        yield break;
    }

	public void SetBackgroundEnabled( bool bEnabled )
	{
		if( m_pBackground != null )
		{
			m_pBackground.gameObject.SetActive( bEnabled );
		}
	}

	public void SetBackgroundShadowVisible(bool bVisible, bool bAnimate = false)
	{
		if(this.m_spriteBackground == null)
		{
			return;
		}

		if(bAnimate == true)
		{
			float fStartAlpha = 0f;
			float fEndAlpha = this.m_fStartAlpha;
			// Fades use the popup's show duration.
			float fFadeDur = this.GetShowAnimDur();
			if(bVisible == true)
			{
				this.m_spriteBackground.gameObject.SetActive(true);
			}
			else
			{
				// For hiding, the alpha values are swapped so the fade runs from m_fStartAlpha to
				// 0, and the object is passed to ActiveObject with the fade duration.
				RenrenorGeneralUtility.Swap(ref fStartAlpha, ref fEndAlpha);
				this.m_spriteBackground.gameObject.ActiveObject(false, fFadeDur);
			}

			ClbFade.DoAlpha(this.m_spriteBackground, EZAnimation.ANIM_MODE.FromTo, fStartAlpha, fEndAlpha, EZAnimation.linear, fFadeDur, 0f);
		}
		else if(bVisible == true)
		{
			this.m_spriteBackground.gameObject.SetActive(true);
			this.m_spriteBackground.alpha = this.m_fStartAlpha;
		}
		else
		{
			this.m_spriteBackground.gameObject.SetActive(false);
		}
	}

	public void SetMessageVisible(bool bVisible, bool bAnimate = false)
    {
        if(this.m_tMessage == null)
        {
            return;
        }

		if(bAnimate == true)
		{
			float fStartAlpha = 0f;
			float fEndAlpha = 1f;
			float fFadeDur = this.GetShowAnimDur();
			if(bVisible == true)
			{
                this.m_tMessage.gameObject.SetActive(true);
			}
			else
			{
				RenrenorGeneralUtility.Swap(ref fStartAlpha, ref fEndAlpha);
                this.m_tMessage.gameObject.ActiveObject(false, fFadeDur);
			}

			// The alpha is set to the start value before the fade, so the message does not flash
			// at its old alpha.
			this.m_tMessage.alpha = fStartAlpha;
			ClbFade.DoAlpha(this.m_tMessage, EZAnimation.ANIM_MODE.FromTo, fStartAlpha, fEndAlpha, EZAnimation.linear, fFadeDur, 0f);
		}
		else if(bVisible == true)
		{
            this.m_tMessage.gameObject.SetActive(true);
			this.m_tMessage.alpha = 1;
		}
		else
		{
            this.m_tMessage.gameObject.SetActive(false);
		}
    }

    public void SetMessageOffset(Vector3 vOffset)
    {
        if(this.m_tMessage != null)
        {
            this.m_tMessage.cachedTransform.localPosition = vOffset;
        }
    }

    public void SetDialogueOffset(Vector3 vOffset)
    {
    }

    /// <summary>
    /// Sets the dialogue text.
    /// </summary>
    /// <param name="sText">S text.</param>
    protected void SetMessageText(string sText)
    {
        if (this.m_labelDescription != null)
        {
            this.m_labelDescription.text = sText;
			// Anchored widgets under the label are asked to re-anchor to the new text;
			// DontRequireReceiver lets objects without that method pass silently.
			this.m_labelDescription.gameObject.BroadcastMessage( "UpdateAnchors", SendMessageOptions.DontRequireReceiver );

			if (string.IsNullOrEmpty(sText) == false)
            {
                // Handle Animation
                if (this.m_vLabelTweener == null)
                {
                    // Cached on the first non-empty text; later calls reuse the same array.
                    this.m_vLabelTweener = this.m_labelDescription.GetComponents<UITweener>();
                }

				if(this.m_vLabelTweener != null)
				{
					for(int i = 0; i < this.m_vLabelTweener.Length; i ++)
					{
						UITweener pTweener = this.m_vLabelTweener[i];
						pTweener.ResetToBeginning();
						pTweener.Play(true);
						if(i == 0)
						{
							// Only the first tweener reports its end, which restarts the skip
							// stopwatch through OnFinishDialogueAnimation.
							pTweener.AddOnFinished(this.OnFinishDialogueAnimation);
						}
					}
				}
            }
		}
    }

    /// <summary>
    /// Init to avoid lazy initializations
    /// </summary>
    public void InitArrowPool()
    {
        if(this.m_poolSpriteArrow != null)
        {
            // Starting the pool when an arrow step begins avoids creating it lazily on first use.
            this.m_poolSpriteArrow.Start();
        }
    }

    protected IEnumerator _DoShowAnimation()
    {
        // The panel stays invisible for one frame while focus is applied to the first step, then
        // becomes visible.
        this.GetPanel().alpha = 0;
        yield return null;

        if(this.GetFirstTutorial() != null)
        {
            this.GetFirstTutorial().SetFocus(true);
        }

        this.GetPanel().alpha = 1;
        this.OnShow();
    }

    public bool IsAnimatingDialogueContent()
    {
        bool bAnimating = false;
        if(this.m_pLabelDescriptionEffect != null)
        {
            bAnimating = this.m_pLabelDescriptionEffect.isActive;
        }
        else if(this.m_vLabelTweener != null)
		{
			// Any enabled tweener counts as animating.
			for(int i = 0; i < this.m_vLabelTweener.Length; i ++)
			{
				UITweener pTweener = this.m_vLabelTweener[i];
				if(pTweener.enabled == true)
				{
                    bAnimating = true;
					break;
				}
			}
		}

        return bAnimating;
    }

    public void EndAnimatingDialogueContent()
    {
        if(this.IsAnimatingDialogueContent() == true)
        {
            if(this.m_pLabelDescriptionEffect != null)
            {
                this.m_pLabelDescriptionEffect.Finish();
            }

            if(this.m_vLabelTweener != null)
            {
                bool bModified = false;
                for(int i = 0; i < this.m_vLabelTweener.Length; i ++)
                {
                    UITweener pTweener = this.m_vLabelTweener[i];
                    if(pTweener.enabled == true)
                    {
                        bModified = true;
                    }

                    // Jumps each tweener to its end state and disables it, so
                    // IsAnimatingDialogueContent returns false afterward.
                    pTweener.Sample(1f, true);
                    pTweener.enabled = false;
                }

                // The skip stopwatch restarts only if a tweener was actually running.
                if(bModified == true)
                {
                    this.OnFinishDialogueAnimation();
                }
            }
        }
    }

    protected void OnFinishDialogueAnimation()
    {
        // Reset then Start, so the time is measured from the end of the animation.
        this.m_pTimerSkip.Reset();
        this.m_pTimerSkip.Start();
    }

    protected IEnumerator _DoHideAnimation()
    {
        // A fixed 0.2 s pause before OnHide is called.
        yield return new WaitForSecondsRealTime(0.2f);
        this.OnHide(null);
    }

    protected IColorable[] GetAnimationSprites()
    {
        List<IColorable> vSpriteToAnimate = new List<IColorable>(2);

        // The description label is always included; the close button sprite is added only when the
        // inherited button exists.
        vSpriteToAnimate.Add(this.m_labelDescription);
        if(this.m_buttonClose != null)
        {
            vSpriteToAnimate.Add(this.m_buttonClose.GetComponent<UISprite>());
        }

        return vSpriteToAnimate.ToArray();
    }

    #endregion

    #region <AdditionalFunctions>
    public void AddOnSleepDelegate(System.Action pAction)
    {
        // Combined with any actions already queued; all of them run on the next sleep.
        this.m_delOnSleep += pAction;
    }

    protected void OnFinishEvent(RenrenorTriggerEvent pEvent)
    {
        // The current step's IsValidated decides whether the event counts. On a match the step
        // finishes and the event is cancelled.
        if(this.m_pCurrentTutorial.IsValidated(pEvent) == true)
        {
            this.Finish();
            pEvent.Cancel();
        }
    }

    protected void OnPopupAfterWake(RenrenorTriggerEvent pEvent)
    {
        if(pEvent.HasParam<UIPopup>(0))
        {
            UIPopup pPopup = pEvent.GetParam<UIPopup>(0);
            // When any popup other than a GenericPopup wakes, BringToFront is passed to
            // Scheduler.Execute to keep the tutorial above it; GenericPopups may stay on top.
            if(pPopup is GenericPopup == false)
            {
                Scheduler.Execute(this.BringToFront);
            }
        }
    }
    #endregion
}
