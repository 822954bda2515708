/*
 * Offers three login routes, Facebook, guest and code, that all end in OnFinishLogin. That method
 * runs the callback registered through SetOnLoginFinished and closes the window. The Facebook
 * route chains the login call, a profile request for "me" and storing that data on the player
 * profile before finishing.
 */
using Solmevio.Analytics;
using Solmevio.Localization;
using Solmevio.Social;
using Solmevio.Social.Facebook;
using UnityEngine;

public class LoginWindow : UIWindow {
	protected System.Action OnLoginFinished;

    public void OnClickFacebook() {
    	RenrenorDirect.Facebook.Login("public_profile,user_friends", OnFacebookLogin);
	}

	
	public void OnClickGuest() {
		OnFinishLogin();
	}

	public void OnClickCode() {
		LoginWithCodePopup popup = UIPopupManager.OpenPopup<LoginWithCodePopup>();
		// On success the popup calls OnFinishLogin, so the code route ends like the other two.
		if (popup != null) {
			popup.SetOnSuccess(OnFinishLogin);
		}
	}

	protected override void OnInputBack() {
		GameUtility.ShowConfirmExitGamePopup();
	}

	#region Life Cycle
	protected override void OnWake() {
		base.OnWake();

		// On each wake, the code-login option is shown or hidden according to
		// LoginWithCodePopup.IsImplemented.
		if (m_toggleLoginWithCode != null) {
			bool bReady = LoginWithCodePopup.IsImplemented();
			m_toggleLoginWithCode.SetToggle(bReady);
		}
	}

	protected override void AfterWake() {
		base.AfterWake();
	}

	protected override void OnClose() {
		base.OnClose();
	}

	protected override void OnSleep() {
		base.OnSleep();
	}

	public void SetOnLoginFinished( System.Action dAction ) {
		OnLoginFinished = dAction;
	}

	public void OnFinishLogin() {
		// With no callback registered, the window still closes.
		if (OnLoginFinished != null) {
			OnLoginFinished();
		}

		Close();
	}
	#endregion
	private void OnGetFbUserInfo(int result, FBUserData pData) {
		PlayerDataManager.Data.ProfileData.SetFacebookData(pData);
		OnFinishLogin();
	}

	#region Inspector Variables
	[SerializeField]
	[Header("LoginWindow")]
	protected UIRenrenorToggledObjects m_toggleLoginWithCode;
	#endregion

	void OnFacebookLogin(int iSuccess, string sError)
	{
        RenrenorDirect.Facebook.GetPlayerFbInfo(OnGetFbUserInfo, "me");
	}
}
