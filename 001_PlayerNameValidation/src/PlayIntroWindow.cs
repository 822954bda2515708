/*
 * Plays a skippable intro built on a Spine skeleton animation inside a UI window, then closes it
 * behind a foreground overlay fade. Start forwards the skeleton's events as game triggers,
 * schedules the animation to pause after m_fFinishTime, scales the background and runs a short
 * fade-in. The animator's enabled flag is the shared paused state: a tap counts only while it is
 * paused, a press held longer than m_fHoldSkip skips at any time, and the back input asks for
 * confirmation first. Every exit path goes through FinishIntro, which fades the foreground in,
 * closes the window and then fades the foreground out and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio;
using Solmevio.Trigger;
using Solmevio.Collections;
using Solmevio.Localization;
using Solmevio.Utils;
using Solmevio.UI;
using Solmevio.UI.Button;
using Solmevio.UI.List;
using Spine.Unity;
using Spine;

public class PlayIntroWindow : UIWindow
{
    //  -------------------------------------
    [Header("PlayIntroWindow")]
    [SerializeField]
    [Tooltip("active: what to show when waiting tap (aka animation paused)")]
    protected UIRenrenorToggledObjects m_toggleWaitTap = null;

    /// <summary>
    /// Widget whose scale AdjustBackgroundWidth raises so it fills the screen width.
    /// </summary>
    [SerializeField]
    protected UIWidget m_pRescaleAnimation = null;

    /// <summary>
    /// Overlay used for the fade-in and fade-out; when null, FinishIntro closes the window at once
    /// with no fade.
    /// </summary>
    [SerializeField]
    protected UIWidget m_pForeground = null;

    // ----------------------------------------------
    [Header("Animation")]
    [SerializeField]
    protected SkeletonAnimation m_pSkeletonAnimator = null;

    [Tooltip("total duration of animation. quick gamb to not create callback, or caralho a 4 to check whether did finished")]
    [SerializeField]
    protected float m_fFinishTime = 0;

    /// <summary>
    /// Seconds a press must be held before Update treats it as a skip.
    /// </summary>
    [SerializeField]
    protected float m_fHoldSkip = 0;

    /// <summary>
    /// Measures how long the current press has lasted; OnPress starts it and OnRelease resets it.
    /// </summary>
    protected RenrenorStopwatch m_pTimer = null;

    //   -------------------------------------   // 	

    [SerializeField]
    protected float m_fFadeoutDuration = 0.0f;
    /// <summary>
    /// Set once the fade-out has begun so later skip requests cannot start it a second time.
    /// </summary>
    protected bool m_bFinishing = false;

    //	-------------------------------------

    protected void Awake()
    {
        // ----------------------------
        m_pTimer = new RenrenorStopwatch();
        // The foreground is moved onto the window's parent so that destroying the window in
        // OnSleep does not take the overlay with it; ScreenFadeOut still fades it after Close and
        // destroys it on its own.
        if(m_pForeground != null)
        {
            m_pForeground.cachedTransform.SetParent(
                this.transform.parent
            );
        }
    }

    //-------------------------------------------------
    protected void Start()
    {
        // hook to receive event while spine anim plays
        if (this.m_pSkeletonAnimator != null)
        {
            // Each Spine event raised while the animation plays reaches HandleEvent.
            this.m_pSkeletonAnimator.state.Event += this.HandleEvent;
        }

        // A timed callback stands in for a completion event: after m_fFinishTime the animation is
        // paused and the wait-for-tap objects appear.
        Scheduler.Execute(
            this.OnFinishSpineAnimation,
            this.m_fFinishTime
        );

        this.SetAnimationPaused(false);

        this.AdjustBackgroundWidth();

        this.StartIntro();
    }

    // ----------------------------------------------         
    protected override void Update()
    {
        base.Update();

        // Hold-to-skip: once the running press is longer than m_fHoldSkip the intro finishes; the
        // reset stops the same press from firing the skip again on the next frame.
        if (this.m_pTimer != null &&
            this.m_pTimer.GetTimePast() > this.m_fHoldSkip)
        {
            this.OnSkipAnimation();
            this.m_pTimer.Reset();
        }
    }

    protected override void OnWake()
    {
        base.OnWake();
    }

    //-------------------------------------------------
    protected override void AfterWake()
    {
        base.AfterWake();
    }

    //-------------------------------------------------
    protected override void OnClose()
    {
        base.OnClose();
    }

    //-------------------------------------------------
    protected override void OnSleep()
    {
        base.OnSleep();

        // The window destroys its own GameObject when it goes to sleep, so it is never reused.
        GameObject.Destroy(this.gameObject);
    }

    //-------------------------------------------------
    protected override void OnInputBack()
    {
        // The time scale is cut almost to zero while the confirmation popup is open, and both
        // popup callbacks put it back to 1 before doing anything else.
        Time.timeScale = 0.00001f;

        GenericPopup.SpawnYesCancel(
            Lokaki.GetText("SALDO_TITLE"),                                      // Title
            Lokaki.GetText("TUTORIAL_IGREJA_SKIPPOPUP_SEGUNDOPARAGRAFO"),       // msg
            null,                                                               // btn Yes text
            null,                                                               // btn No text
            delegate ()                                                         // callback Yes
            {
                Time.timeScale = 1f;
                this.FinishIntro();
            },
            delegate ()                                                         // callback No
            {
                Time.timeScale = 1f;
            }
        );
    }

    // ---------------------------------------------
    private void HandleEvent(
        Spine.AnimationState state,
        int trackIndex,
        Spine.Event e
    )
    {
        // Events without data are ignored; otherwise the event name is sent with the animation
        // state as an intro trigger.
        if (e.Data != null)
        {
            string str = e.Data.Name;

            RenrenorTriggerManager.TriggerEvent(
                GAME_TRIGGER.OnIntroTriggerAnimation,
                state,
                str
            );
        }
    }
    //
    public void OnPress()
    {
        // Reset before Start so each new press is timed from zero.
        this.m_pTimer.Reset();
        this.m_pTimer.Start();
    }

    public void OnClick()
    {
        // A plain tap ends the intro only once it is paused and waiting for a tap; taps during
        // playback do nothing.
        if (this.IsAnimationPaused())
        {
            this.FinishIntro();
        }
    }

    public void OnRelease()
    {
        this.m_pTimer.Reset();
    }

    /// <summary>
    /// "Paused" means the skeleton component is disabled; a missing animator always counts as not
    /// paused.
    /// </summary>
    public bool IsAnimationPaused()
    {
        if (this.m_pSkeletonAnimator != null &&
            !this.m_pSkeletonAnimator.enabled)
        {
            return true;
        }
        return false;
    }

    protected void SetAnimationPaused(
        bool bPaused
    )
    {
        if (this.m_pSkeletonAnimator != null)
        {
            // Disabling the component stops the animation from advancing, and the toggle shows or
            // hides the wait-tap objects to match.
            this.m_pSkeletonAnimator.enabled = !bPaused;
        }

        if (this.m_toggleWaitTap != null)
        {
            this.m_toggleWaitTap.SetToggle(bPaused);
        }
    }

    public void OnFinishSpineAnimation()
    {
        this.SetAnimationPaused(true);
    }

    public void OnSkipAnimation()
    {
        this.FinishIntro();
    }

    protected void AdjustBackgroundWidth()
    {
        if (this.m_pRescaleAnimation != null)
        {
            UIWidget pAnim = this.m_pRescaleAnimation;
            if (pAnim != null)
            {
                // Example: a screen extent x of 1200 on a widget 1000 wide gives 1.2, which scales
                // both x and y; a wider widget gives less than 1, which is clamped to 1, so the
                // background is enlarged but never shrunk.
                float fScale = this.GetScreenExtents().x / pAnim.width;
                fScale = Mathf.Max(1.0f, fScale);

                Vector3 vPrev = pAnim.cachedTransform.localScale;
                vPrev.x *= fScale;
                vPrev.y *= fScale;

                pAnim.cachedTransform.localScale = vPrev;
            }
        }
    }

    public void StartIntro()
    {
        if (this.m_pForeground != null)
        {
            this.StartScreenFadeIn();
        }
    }

    protected void StartScreenFadeIn()
    {
        Scheduler.Execute(this.ScreenFadeIn());
    }

    protected IEnumerator ScreenFadeIn()
    {
        if (this.m_pSkeletonAnimator != null)
        {
            // The skeleton is hidden and disabled for 0.1 seconds behind the foreground, then
            // shown again and the foreground hidden.
            this.m_pSkeletonAnimator.enabled = false;
            this.m_pSkeletonAnimator.gameObject.SetActive(false);
        }

        yield return new WaitForSecondsRealTime(0.1f);

        if (this.m_pSkeletonAnimator != null)
        {
            this.m_pSkeletonAnimator.enabled = true;
            this.m_pSkeletonAnimator.gameObject.SetActive(true);
        }

        this.m_pForeground.gameObject.SetActive(false);
    }

    public void FinishIntro()
    {
        if (this.m_pForeground != null)
        {
            this.StartScreenFadeOut();
        }
        else
        {
            this.Close();
        }
    }

    protected void StartScreenFadeOut()
    {
        // FinishIntro can be reached from a tap, the hold timer and the back popup, so only the
        // first call starts the fade-out.
        if (!this.m_bFinishing)
		{
			this.m_bFinishing = true;

            Scheduler.Execute(this.ScreenFadeOut());
        }
    }

    protected IEnumerator ScreenFadeOut()
    {
        // The overlay starts fully transparent and is tweened to opaque over m_fFadeoutDuration
        // before the window closes beneath it.
        this.m_pForeground.cachedGameObject.SetActive(true);

        this.m_pForeground.alpha = 0f;

        float fDuration = this.m_fFadeoutDuration;

        ClbFade.DoAlpha(m_pForeground,
                        EZAnimation.ANIM_MODE.To,
                        1f,
                        EZAnimation.linear,
                        fDuration);

        UIWindow pWindow = this;
        yield return new WaitForSecondsRealTime(fDuration);

        this.Close();

        // pWindow is a Unity object, so it compares equal to null once it has been destroyed; the
        // loop waits frame by frame until then.
        while (pWindow != null)
        {
            yield return null;
        }

        // After the window is gone the overlay fades back to transparent over a fixed 0.2 seconds
        // and is then destroyed, since it was reparented out of the window in Awake.
        fDuration = 0.2f;
        ClbFade.DoAlpha(m_pForeground,
                        EZAnimation.ANIM_MODE.To,
                        0f,
                        EZAnimation.linear,
                        fDuration);

        yield return new WaitForSecondsRealTime(fDuration);

        if (this.m_pForeground != null)
        {
            GameObject.Destroy(this.m_pForeground.gameObject);
        }
    }
}
