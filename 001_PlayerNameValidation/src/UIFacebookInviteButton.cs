/*
 * Turns a button into a Facebook app-invite trigger. It logs the player in first if needed, then
 * sends an invite with the server's app link URL. The result is reported in a popup unless the
 * invite was cancelled.
 */
using Solmevio.Localization;
using UnityEngine;

public class UIFacebookInviteButton : MonoBehaviour
{
	[SerializeField]
	private UIRenrenorButton m_pRenrenorButton = null;

	protected virtual void OnEnable()
	{
		if(!GameUtility.HasFacebook())
		{
			Destroy(gameObject);
			return;
		}

		// Add OnClick Event
		EventDelegate.Add(m_pRenrenorButton.onClick, new EventDelegate.Callback(OnInvitePressed));
	}

	protected virtual void OnDisable()
	{
		// Remove OnClick Event
		EventDelegate.Remove(m_pRenrenorButton.onClick, new EventDelegate.Callback(OnInvitePressed));
	}

	/// <summary>
	/// Raises the facebook button pressed event.
	/// </summary>
	private void OnInvitePressed()
	{
		if(RenrenorDirect.Facebook == null || !RenrenorDirect.Facebook.IsLogged())
		{
			// Hands this same method to LoginExtra as its callback, so the invite is attempted
			// through the same checks again.
			RenrenorDirect.Facebook.LoginExtra(OnInvitePressed);
		}
		else
		{
			string appLinkUrl = GameServerDefs.GetData().GetAppLinkUrl();

			if(RenrenorDirect.Facebook != null)
			{
				// Send the invite request to Facebook.
				RenrenorDirect.Facebook.AppInvite(appLinkUrl, string.Empty, AppInviteCallback);
			}
			else
			{
				// Calls the callback directly with a non-empty error, so the error popup appears.
				AppInviteCallback(false, "No friends invited!", "RenrenorDirect Facebook is null!");
			}
		}
	}

	private void AppInviteCallback(bool bCancelled, string sResult, string sError)
	{
		// A cancelled invite shows no popup; otherwise an empty sError picks the success texts.
		if(!bCancelled)
		{
			string sTitle = string.Empty;
			string sDescription = string.Empty;

			if(string.IsNullOrEmpty(sError))
			{
				sTitle = Lokaki.GetText((int)ID.ID_UI_FACEBOOK_INVITATION_TITLE);
				sDescription = Lokaki.GetText((int)ID.ID_UI_FACEBOOK_INVITATION_MSG);
			}
			else
			{
				sTitle = Lokaki.GetText((int)ID.ID_UI_FACEBOOK_INVITATION_ERROR_TITLE);
				sDescription = Lokaki.GetText((int)ID.ID_UI_FACEBOOK_INVITATION_ERROR_MSG);
			}

			GenericPopup.SpawnConfirm(sTitle, sDescription);
		}
	}
}
