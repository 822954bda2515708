/*
 * Shows an account code with a countdown for activating it, and sends activate or cancel requests
 * to the web platform. A content switch built from four panels (loading, expired, timer and
 * success) selects what is displayed. Closing is blocked while the timer, loading or success panel
 * is set, and allowed on the expired panel. Each request first shows the loading panel, and its
 * response handler picks the next panel. Each frame on the timer panel refreshes the countdown
 * label and cancels once time runs out, and sleeping fires the one-shot close callback and puts
 * the download page in cooldown.
 */
using System;
using Solmevio.Localization;
using UnityEngine;

public class DownloadMobilePopup : GameBasePopup
{
    //////////////////////////////////////////////////////////////////////////
    //  p u b l i c   m e t h o d s
    //////////////////////////////////////////////////////////////////////////
    #region Public Methods

    protected override void Update()
    {
        base.Update();
        UpdateTimer();
    }

    //////////////////////////////////////////////////////////////////////////
    #endregion

    //////////////////////////////////////////////////////////////////////////
    //  p r o t e c t e d   m e t h o d s
    //////////////////////////////////////////////////////////////////////////
    #region Protected Methods

    protected override void OnWake()
    {
        base.OnWake();
        // The code is read from player custom data under the account_code key before the view
        // picks its panel.
        SetCode(PlayerDataManager.GetPlayerCustomData("account_code"));
        UpdateCodeActivationView();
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

        // The callback is cleared after one call, so it never fires twice for the same
        // registration.
        if(m_delOnClose!=null)
        {
            m_delOnClose.Invoke();
            m_delOnClose=null;
        }

        GameWebPlatformUtility.SetDownloadPageInCooldown();
    }

    //////////////////////////////////////////////////////////////////////////
    #endregion

    //////////////////////////////////////////////////////////////////////////
    //  U I   e v e n t s
    //////////////////////////////////////////////////////////////////////////
    #region UI Events

    public void OnClickActivate()
    {
        RequestCodeActivation();
    }

    public void OnClickCancel()
    {
        RequestCodeCancel();
    }

    public void OnClickGooglePlay()
    {
        GoToStore(RuntimePlatform.Android);
    }

    public void OnClickAppStore()
    {
        GoToStore(RuntimePlatform.IPhonePlayer);
    }

    public void OnInputChanged()
    {
        if(UIInput.current != null)
        {
            // Writing m_sCode back on every change keeps the field showing the code, so typing
            // cannot alter it, and the text is selected again.
            UIInput.current.value = m_sCode;
            UIInput.current.selectionStart = 0;
            UIInput.current.selectionEnd = 998;
        }
    }

    public void OnClickHelp()
    {
        // The <Code> placeholder in the help text is replaced with the current code.
        GameInfoPopup.Show(Lokaki.GetText(274),Lokaki.GetText(232).Replace("<Code>",m_sCode));
    }

    //////////////////////////////////////////////////////////////////////////
    #endregion

    //////////////////////////////////////////////////////////////////////////
    //  p r i v a t e   m e t h o d s
    //////////////////////////////////////////////////////////////////////////
    #region Private Methods

    protected void UpdateTimer()
    {
		// The check on the timer panel keeps this from running on other panels; when time runs
		// out, RequestCodeCancel swaps to the loading panel.
		if(m_labelRemainingTime!=null && GetContentSwitch().IsEnabled(m_tContentTimer))
		{
			float fRemainingTime=GameWebPlatformUtility.GetCodeActivationRemainingTime();
            if(fRemainingTime<=0f)
            {
                RequestCodeCancel();
            }
            else
            {
                string sCyclesTimer=GameUtility.ToDateFormatFloat(fRemainingTime,false,2,true);
                m_labelRemainingTime.text=Lokaki.GetText(234).Replace("<RemainingTime>",sCyclesTimer);
            }
		}
    }

    public void SetCode(string sCode)
    {
        m_sCode=sCode;

        if(m_inputCode!=null)
        {
            m_inputCode.defaultText=sCode;
            m_inputCode.value = sCode;
            m_inputCode.selectAllTextOnFocus=true;
        }
    }

    public void SetOnCloseDelegate(Action delClose=null)
    {
        m_delOnClose=delClose;
    }

    protected void GoToStore(RuntimePlatform ePlatform)
    {
        string sUrl = GameServerDefs.GetData().GetStoreUrl(ePlatform);

        GameUtility.OpenURL(sUrl);
    }

    protected void UpdateCodeActivationView()
    {
        bool bCloseEnabled;

        // Zero or less remaining time shows the expired panel and allows closing; positive time
        // shows the timer panel and blocks closing.
        float fActivationCooldown=GameWebPlatformUtility.GetCodeActivationRemainingTime();
        if(fActivationCooldown<=0f)
        {
            GetContentSwitch().SetEnabled(m_tContentExpired);
            bCloseEnabled=true;
        }
        else
        {
            GetContentSwitch().SetEnabled(m_tContentTimer);
            bCloseEnabled=false;
        }
        SetCloseEnabled(bCloseEnabled);
    }

    public void SetCloseEnabled(bool bEnabled)
    {
        SetCloseButtonVisible(bEnabled);
        SetClosePopupOnClickShadow(bEnabled);
    }

    //////////////////////////////////////////////////////////////////////////
    #endregion

    //////////////////////////////////////////////////////////////////////////
    //  C o n t e n t s
    //////////////////////////////////////////////////////////////////////////
    #region Contents

    protected RenrenorContentSwitch GetContentSwitch()
    {
        // Built lazily on first use, after serialization has assigned the four panels, and reused
        // for every later call.
        if(m_pContent==null)
        {
            m_pContent=new RenrenorContentSwitch();
            m_pContent.Add(m_tContentLoading);
            m_pContent.Add(m_tContentExpired);
            m_pContent.Add(m_tContentTimer);
            m_pContent.Add(m_tContentSuccess);
            m_pContent.SetDefaultPlayTween(true);
        }
        return m_pContent;
    }

    protected void ShowLoadingContent()
    {
        SetCloseEnabled(false);
        GetContentSwitch().SetEnabled(m_tContentLoading);
    }

    protected void RequestCodeActivation()
    {
        ShowLoadingContent();
        GameWebPlatformUtility.RequestCodeActivation(OnResponseCodeActivation);
    }

    protected void OnResponseCodeActivation(bool bPassed)
    {
        // On success the panel again follows the remaining time; on failure the expired panel is
        // shown and closing is allowed.
        if(bPassed)
        {
            UpdateCodeActivationView();
        }
        else
        {
            GetContentSwitch().SetEnabled(m_tContentExpired);
            SetCloseEnabled(true);
        }
    }

    protected void RequestCodeCancel()
    {
        ShowLoadingContent();
        GameWebPlatformUtility.RequestCodeCancel(OnResponseCodeCancel);
    }

    protected void OnResponseCodeCancel(bool bPassed)
    {
        // The view is first reset from the remaining time; when the request reports false, the
        // success panel replaces it, closing is blocked and a confirm popup is spawned.
        UpdateCodeActivationView();

        if(!bPassed)
        {
            GetContentSwitch().SetEnabled(m_tContentSuccess);
            SetCloseEnabled(false);
            GenericPopup.SpawnConfirm(Lokaki.GetText(274),Lokaki.GetText(233));
        }
    }

    //////////////////////////////////////////////////////////////////////////
    #endregion

    //////////////////////////////////////////////////////////////////////////
    //	e x p o r t i n g   v a r i a b l e s
    //////////////////////////////////////////////////////////////////////////
    #region Exporting Variables

    [SerializeField][HeaderAttribute("DownloadMobilePopup")]
    protected UIInput m_inputCode;
    [SerializeField]
    protected UIRenrenorLabel m_labelRemainingTime;

    [SerializeField][HeaderAttribute("Timer Contents")]
    protected Transform m_tContentExpired;
    [SerializeField]
    protected Transform m_tContentLoading;
    [SerializeField]
    protected Transform m_tContentTimer;
    [SerializeField]
    protected Transform m_tContentSuccess;

    /// <summary>
    /// Null until GetContentSwitch first builds it.
    /// </summary>
    protected RenrenorContentSwitch m_pContent;
    protected string m_sCode;
    /// <summary>
    /// Set by SetOnCloseDelegate and consumed once in OnSleep.
    /// </summary>
    protected Action m_delOnClose;

    //////////////////////////////////////////////////////////////////////////
    #endregion
}
