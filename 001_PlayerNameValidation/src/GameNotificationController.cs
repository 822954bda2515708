/*
 * Keeps the player's notification list in sync with the web service and reports back when a
 * notification has been read. SetEnabled creates or destroys the single controller object. While
 * it exists, RequestUpdate fetches notifications, OnRequestUpdate hands them to the shared
 * NotificationManager, and read-state trigger events are sent back to the server. Destroying the
 * controller clears the manager's list and removes its trigger listeners.
 */
using System.Collections;

using UnityEngine;

using QuataNoCommon;

using Solmevio.Patterns;
using Solmevio.Notification;
using Solmevio.NotificationCenter;
using Solmevio.Trigger;
using Solmevio.Net;
using Solmevio.Web;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.PlayerData;
using Solmevio.Evaluation;

public class GameNotificationController : SingletonComponent<GameNotificationController> {
	// Static methods /////////////////////////////////////////////////////////////////
	public static void SetEnabled( bool bEnable) {
		if ( bEnable) {
			// Only one controller is ever created, so enabling twice keeps the existing one.
			if ( GetInstance() == null) {
				GameObject	pController = new GameObject( "GameNotificationController");
				pController.AddComponent<GameNotificationController>();
			}
		} else {
			if ( GetInstance() != null) GameObject.Destroy( GetInstance().gameObject);
		}
	}

	// Mono Methods ////////////////////////////////////////////////////////////////
	protected override void Awake() {
		base.Awake();
		RenrenorTriggerManager.AddEvent( NOTIFICATION_EVENT.OnItemChangedRead, OnItemChangedRead);
	}

	protected void OnDestroy() {
		SingletonClass<NotificationManager>.GetInstance().Clear();
		RenrenorTriggerManager.RemoveEvent( this);
	}

	// Custom ///////////////
	public void RequestUpdate() {
		GameWebService.GetInstance().CallRequestPlayerNotifications( OnRequestUpdate);
	}
	
	protected void OnRequestUpdate( RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) {
		bool	bPassed = pResponse.Passed();
		if ( bPassed) {
			JsonObjectHelper	jo = RenrenorGameWebServiceBase.GetJsonObjectResponse( pResponse);

			// The notifications are read from the "result" array of the JSON response and built as
			// GameNotificationItem objects.
			ArrayList	vResult = jo.ToArray( "result");

			SingletonClass<NotificationManager>.GetInstance().SetNotifications<GameNotificationItem>( vResult);
		} else {
			// A failed request still updates the manager by passing a null GameNotificationItem
			// array.
			GameNotificationItem[]	vEmpty = null;
			SingletonClass<NotificationManager>.GetInstance().SetNotifications( vEmpty);
		}
	}

	protected void OnItemChangedRead( RenrenorTriggerEvent pEvent) {
		NotificationItem	pItem = pEvent.GetParam<NotificationItem>();
		// Only a change to read sends the opened call; marking an item unread sends nothing.
		if ( pItem.IsRead()) GameWebService.GetInstance().CallProcessMarkMessageAsOpened( pItem.GetId());
	}
}
