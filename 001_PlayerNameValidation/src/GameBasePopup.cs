/*
 * Base behaviour shared by the game's popups: optional closing when the shadow is clicked, a
 * one-shot callback run when the popup goes to sleep, and two show/hide animation styles. The
 * tween style plays every UIPlayTween under the popup and waits for them to finish before calling
 * OnShow or OnHide. The scale style animates between 1.3 and 1 scale and calls them when the
 * animation completes. CloseAndDoSomething stores its callback only after a successful Close, and
 * OnSleep consumes it.
 */
using Solmevio.Spawnpool;
using Solmevio.Trigger;
using Solmevio.Utils;
using System;
using System.Collections;
using UnityEngine;

public class GameBasePopup : UIPopup
{
    [SerializeField]
    [Header( "GameBasePopup" )]
    protected UIWidget m_tContainer = null;

    [SerializeField]
    [Tooltip( "When true, will close the popup when shadow (background out of popup) is clicked" )]
    protected bool      m_bCloseOnClickShadow = false;

    protected System.Action m_delOnSleep;

    protected override void Awake()
    {
        // The flags are set before base.Awake, so the base setup already sees the popup as modal
        // with a shadow that receives input.
        if(m_bCloseOnClickShadow)
        {
            m_bModal = true;
            m_bShadowReceiveInput = true;
        }

        base.Awake();
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        // The callback runs once and is then cleared, so a reused popup does not repeat it.
        if(m_delOnSleep != null)
        {
            m_delOnSleep();
            m_delOnSleep = null;
        }
    }

    protected override bool IsBackInputEnabled()
    {
        bool bResult = base.IsBackInputEnabled();

        // Back input is refused when a close button exists but is hidden, or when the shadow takes
        // input without closing the popup.
        if(bResult)
        {
            if(m_buttonClose != null && !m_buttonClose.gameObject.activeSelf)
            {
                bResult = false;
            }
            else if(m_bShadowReceiveInput && !m_bCloseOnClickShadow)
            {
                bResult = false;
            }
        }

        return bResult;
    }

    protected virtual UIPlayTween[] FindAndPlayTweens( bool bShow )
    {
        return RenrenorNGUITools.PlayTweenAll( bShow, this.gameObject );
    }
    protected void DoShowAnimationPatternTween()
    {
        StartCoroutine( _DoShowAnimationPatternTween() );
    }
    IEnumerator _DoShowAnimationPatternTween()
    {
        // The panel stays invisible for one frame before the tweens are started.
        GetPanel().alpha = 0f;
        yield return null;
        GetPanel().alpha = 1f;

        UIPlayTween[] vTweens = FindAndPlayTweens( true );

        yield return new WaitFinishPlayTween( vTweens );


        OnShow( null );
    }

    protected void DoHideAnimationPatternTween()
    {
        StartCoroutine( _DoHideAnimationPatternTween() );
    }

    IEnumerator _DoHideAnimationPatternTween()
    {
        UIPlayTween[] vTweens = FindAndPlayTweens( false );

        yield return new WaitFinishPlayTween( vTweens );


        OnHide( null );
    }

    protected void DoShowAnimationPattern1()
    {
        StartCoroutine( _DoShowAnimationPattern1() );
    }
    IEnumerator _DoShowAnimationPattern1()
    {
        GetPanel().alpha = 0f;
        yield return null;
        ShowAnimationPattern1();
    }
    protected void ShowAnimationPattern1()
    {
        ClearAnimator();

        GetPanel().alpha = 1f;
        // Scales from 1.3 down to 1 with a back-out ease; OnShow runs when the animation finishes.
        m_pMainAnimator = AnimateScale.Do( this.gameObject, EZAnimation.ANIM_MODE.To, 1.3f * Vector3.one, Vector3.one, EZAnimation.backOut, GetShowAnimDur(), 0f, null, this.OnShow );
    }

    protected void DoHideAnimationPattern1()
    {
        ClearAnimator();

        // Scales from 1 up to 1.3 with a back-in ease and leaves the popup at that scale; OnHide
        // runs when the animation finishes.
        m_pMainAnimator = AnimateScale.Do( this.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, 1.3f * Vector3.one, EZAnimation.backIn, GetHideAnimDur(), 0f, null, this.OnHide );
    }

    public void CloseAndDoSomething( System.Action delOnSleep )
    {
        // The callback is stored only when Close reports success; OnSleep then runs it once.
        bool bClosed = Close();

        if(bClosed)
        {
            m_delOnSleep = delOnSleep;
        }
    }

    public virtual void OnClickClose()
    {
        Close();
    }

    protected override void OnClickShadow( GameObject go )
    {
        base.OnClickShadow( go );

        if(m_bCloseOnClickShadow)
        {
            // The button-click trigger is fired with the shadow object before the popup is closed.
            RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnClickButton, go );

            OnClickCloseButton();
        }
    }

    public void SetClosePopupOnClickShadow(bool bEnabled)
    {
        // Awake reads this flag only once, so a later change affects shadow clicks and back input
        // but not m_bModal or m_bShadowReceiveInput.
        m_bCloseOnClickShadow = bEnabled;
    }
}
