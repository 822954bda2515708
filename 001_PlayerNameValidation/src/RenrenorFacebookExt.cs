/*
 * Wraps RenrenorFacebook login and logout with a loading screen and localized popups. HandleLogin
 * maps each login result to either the caller's success action or a popup.
 */
using System;
using Solmevio.Social.Facebook;
using Solmevio.Localization;

public static class RenrenorFacebookExt
{
	/// <summary>
	/// Always goes through RenrenorDirect.Facebook, never the instance it extends. The loading
	/// screen opened here is closed in HandleLogin.
	/// </summary>
	public static void LoginExtra(this RenrenorFacebook pRenrenorFacebook, Action OnLoginSuccess = null)
	{
		Loading.ShowLoading("Facebook");

		if (RenrenorDirect.Facebook != null)
		{
			// The permissions are sent as one string separated by commas and spaces.
			RenrenorDirect.Facebook.Login(
					"public_profile, email, user_friends, publish_actions",
					(iResult, sError) => {
						HandleLogin(iResult, sError, OnLoginSuccess);
					}
				);
		}
		else 
		{
			// A result of 0 with a non-empty error makes HandleLogin close the loading screen and
			// show the failure popup.
			HandleLogin(0, "RenrenorDirect Facebook is null", null);
		}	
	}

	public static void LogoutExtra(this RenrenorFacebook pRenrenorFacebook)
	{
		if (RenrenorDirect.Facebook != null)
		{
			RenrenorDirect.Facebook.Logout();
			// The popup shows only if the session already reports logged out when Logout returns.
			if(!RenrenorDirect.Facebook.IsLogged()) {
				string sText = Lokaki.GetText("$$$ Connected To Facebook");
				string sMessage = Lokaki.GetText("$$$ You are now disconnected from <Name>.");
				sMessage = sMessage.Replace("<Name>", Lokaki.GetText("$$$ bello"));

				GenericPopup.SpawnConfirm(sText, sMessage);
			}
		}
	}

	private static void HandleLogin(int iResult, string sError, Action OnLoginSuccess)
	{
		Loading.CloseLoading("Facebook", false);

		string sText = string.Empty;
		string sMessage = string.Empty;

		// A positive result counts as success, and a given success action replaces the
		// confirmation popup. A zero or negative result shows the error popup only when sError is
		// non-empty; otherwise only the loading screen closes.
		if (iResult > 0)
		{
			if (OnLoginSuccess != null)
			{
				OnLoginSuccess();
			}
			else
			{
				sText = Lokaki.GetText("$$$ Connected To Facebook");
				sMessage = Lokaki.GetText("$$$ You are now connected to <Name>.");
				sMessage = sMessage.Replace("<Name>", Lokaki.GetText("$$$ bello"));

				GenericPopup.SpawnConfirm(sText, sMessage);
			}
		}
		else if (!string.IsNullOrEmpty(sError))
		{
			sText = Lokaki.GetText("$$$ Error");
			sMessage = Lokaki.GetText("$$$ Failed to connect to Facebook. Please try again later.");

			GenericPopup.SpawnConfirm(sText, sMessage);
		}
	}
}
