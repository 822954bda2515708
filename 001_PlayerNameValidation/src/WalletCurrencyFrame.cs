/*
 * Currency wallet frame that hides the gameplay HUD's currency info while it is open and shows it
 * again on close, fading its content in and out with a 0.2 duration.
 */
using UnityEngine;

public class WalletCurrencyFrame : UIFrame
{
    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [Header("WalletCurrencyFrame")]
    [SerializeField] protected UIWidget m_pContent;


    //----------------------------------------------
    // Methods
    //----------------------------------------------
    protected override void OnWake()
    {
        base.OnWake();

        // random atrapalhacao de pegar currencies
        GameplayHUDWindow pHUD = UIWindowManager.GetWindow<GameplayHUDWindow>();
        // The HUD is changed only when it exists and is open.
        if(pHUD != null && pHUD.IsOpen())
        {
            pHUD.SetCurrencyInfoVisible(false);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        GameplayHUDWindow pHUD = UIWindowManager.GetWindow<GameplayHUDWindow>();
        if (pHUD != null && pHUD.IsOpen())
        {
            pHUD.SetCurrencyInfoVisible(true);
        }
    }
    
    protected override void SetContentActive(bool bActive)
    {
        if (bActive)
        {
            base.SetContentActive(bActive);
            ClbFade.DoAlpha(m_pContent, EZAnimation.ANIM_MODE.FromTo, 0, 1, new EZAnimation.Interpolator(EZAnimation.linear), 0.2f);
        }
        else
        {
            // When hiding, the content fades from 1 to 0 and the base class deactivates it only in
            // the fade's completion callback, so it stays visible for the whole fade. When
            // showing, it is activated first and then faded in from 0.
            ClbFade.DoAlpha(m_pContent, EZAnimation.ANIM_MODE.FromTo, 1, 0, new EZAnimation.Interpolator(EZAnimation.linear), 0.2f, 0, null, (EZAnimation pAnimation) =>
            {
                base.SetContentActive(false);
            });
        }
    }
}
