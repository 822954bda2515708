/*
 * Popup where the player enters an account code to verify. Confirming or submitting switches to
 * the loading content, locks camera input and sends the code to the web service. The reply unlocks
 * input; a passed response stores the code in the profile and shows the success content. A failure
 * returns to the normal content with a localized error naming the code. The success callback runs
 * when the popup sleeps after a success.
 */
using Solmevio.Localization;
using Solmevio.Utils;
using Solmevio.Web;
using UnityEngine;

public class LoginWithCodePopup : GameBasePopup
{
    [SerializeField]
    [Header( "LoginWithCodePopup" )]
    protected UIInput m_inputCode = null;

    [SerializeField]
    protected UIRenrenorLabel m_labelInvalidReason = null;

    [SerializeField]
    protected UIRenrenorLabel m_labelSuccess = null;

    [SerializeField]
    [Header( "Contents" )]
    protected UIRenrenorToggledObjects m_toggleInvalid = null;

    [SerializeField]
    protected Transform m_tContentNormal = null;

    [SerializeField]
    protected Transform m_tContentLoading = null;

    [SerializeField]
    protected Transform m_tContentSuccess = null;

    /// <summary>
    /// Built on first use by GetContentSwitch.
    /// </summary>
    protected RenrenorContentSwitch m_pContent;

    /// <summary>
    /// Set only by a passed verification and cleared on each wake.
    /// </summary>
    protected bool m_bSuccess;
    protected System.Action m_delOnSuccess;

    public static bool IsImplemented()
    {
        return true;
    }

    protected override void OnWake()
    {
        base.OnWake();

        // Success state and callback are cleared on each wake, so a callback set before OnWake
        // runs is dropped here.
        m_bSuccess = false;
        m_delOnSuccess = null;
        if(m_inputCode != null )
        {
            string sEmpty = string.Empty;

            m_inputCode.value = sEmpty;
            m_inputCode.defaultText = sEmpty;

            UpdateCheckCode( sEmpty );
        }


        // Each wake starts on the normal content.
        GetContentSwitch().SetEnabled( m_tContentNormal );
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

        // The callback is not cleared here; the next OnWake clears it.
        if(m_bSuccess && m_delOnSuccess != null)
        {
            m_delOnSuccess();
        }
    }

    public void OnClickConfirm()
    {
        if(m_inputCode != null)
        {
            string sCode = m_inputCode.value;

            ConfirmCode(sCode);
        }
    }

    public void OnInputSubmit( string sText )
    {
        // Focus is removed before the submitted text is confirmed.
        if(UIInput.current != null)
        {
            UIInput.current.RemoveFocus();
        }

        ConfirmCode( sText );
    }

    public void OnInputChange( string sText )
    {
        UpdateCheckCode( sText );
    }

    public void SetOnSuccess( System.Action delOnSuccess )
    {
        m_delOnSuccess = delOnSuccess;
    }

    public void SetErrorText( string sText)
    {
        if(m_labelInvalidReason != null)
        {
            // Empty or null text only sets the label; other text also switches the invalid toggle
            // on.
            if(string.IsNullOrEmpty( sText ))
            {
                m_labelInvalidReason.text = sText;
            }
            else
            {
                if(m_toggleInvalid != null)
                {
                    m_toggleInvalid.SetToggle( true );
                }

                m_labelInvalidReason.text = sText;
            }
        }
    }

    protected void ConfirmCode( string sCode )
    {
        ShowLoadingContent();

        RequestConfirmCode(sCode);
    }

    protected void UpdateCheckCode( string sCode )
    {
        bool bIsValid = true;

        // A null or empty code sets the toggle to true and any other code sets it to false; any
        // shown error is then cleared.
        if(!string.IsNullOrEmpty( sCode ) && sCode.Length > 0)
        {
            bIsValid = false;
        }

        if(m_toggleInvalid != null)
        {
            m_toggleInvalid.SetToggle( bIsValid );
        }

        SetErrorText( null );
    }

    protected RenrenorContentSwitch GetContentSwitch()
    {
        // The three contents are added once, with tween playback set as the default when
        // switching.
        if(m_pContent == null)
        {
            m_pContent = new RenrenorContentSwitch();

            m_pContent.Add( m_tContentLoading );
            m_pContent.Add( m_tContentNormal );
            m_pContent.Add( m_tContentSuccess );

            m_pContent.SetDefaultPlayTween( true );
        }

        return m_pContent;
    }

    protected void ShowLoadingContent()
    {
        GetContentSwitch().SetEnabled( m_tContentLoading );
    }

    #region API Calls

    protected void RequestConfirmCode( string sCode )
    {
        // The lock key must match the one passed to UnlockInput in OnReceiveConfirmCode.
        UIRenrenorCamera.GetInstance().LockInput( "LoginWithCodePopup.RequestConfirmCode" );

        GameWebService.GetInstance().CallProcessVerifyAccountCode( sCode, OnReceiveConfirmCode );
    }

    protected void OnReceiveConfirmCode( RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse )
    {
        UIRenrenorCamera.GetInstance().UnlockInput( "LoginWithCodePopup.RequestConfirmCode", false );

        // The normal content is restored before the result is checked.
        GetContentSwitch().SetEnabled( m_tContentNormal );

        bool bSuccessfulLink = false;

        if(pResponse.Passed())
        {
            bSuccessfulLink = true;

           PlayerDataManager.Data.ProfileData.SetAccountCode( m_inputCode.value );
        }


        if(!bSuccessfulLink)
        {
            string sCode = string.Empty;

            if(m_inputCode != null)
            {
                sCode = m_inputCode.value;
            }

            // The typed code replaces "<Code>" in the localized message; for example, the code
            // ABC12 fills that placeholder with ABC12.
            string sInvalidMessage = Lokaki.GetText( 226 ).Replace( "<Code>", sCode );

            SetErrorText( sInvalidMessage );
        }
        else
        {
            // Marks success so that OnSleep runs the success callback.
            m_bSuccess = true;

            if(m_labelSuccess != null)
            {
                m_labelSuccess.text = Lokaki.GetText( 227 );
            }

            GetContentSwitch().SetEnabled( m_tContentSuccess );
        }
    }

    #endregion
}
