/*
 * Adds game-specific actions to a notification item. When the base class does not handle the
 * action, its name selects one of three uses for the parameter: evaluate it as an expression, open
 * the popup it names, or open it as a URL in a web view.
 */
using UnityEngine;

using Solmevio.JSON;
using Solmevio.Net;
using Solmevio.NotificationCenter;
using Solmevio.Web;
using Solmevio.PlayerData;

public class GameNotificationItem : NotificationItem {
	protected PlayerData m_pSenderPlayer;

	////////////////////////////////////////////////////////////
	public override void FromJsonObject( JsonObjectHelper pData) {
		base.FromJsonObject( pData);
	}

	public override bool DoAction() {
		bool	bHandled = base.DoAction();
		if ( !bHandled) {
			string	sAction = m_sActionParam;
			switch( m_sAction) {
				case "Eval":			{ bHandled = true; Solmevio.RenrenorEval.Eval( sAction, Solmevio.RenrenorEval.EVAL_OPTIONS.LOG_ON_CALL); break; }
				case "OpenPopup":		{
					bHandled = true;
					UIPopup pPopup = UIPopupManager.GetPopup( sAction);
					// A popup name that is not found still counts as handled.
					if ( pPopup != null) pPopup.Open( );
					break;
				}
				case "OpenUrlWebview":	{ bHandled = true; WebViewPopup.OpenUrl( sAction); break; }
				default:				{ break; }
			}
		}

		return bHandled;
	}

	public PlayerData GetSenderPlayer() {
		return m_pSenderPlayer;
	}
}
