/*
 * Shows every notification from the NotificationManager singleton as pooled row views laid out by
 * a table inside a scroll view. Waking empties the pool. After waking, the popup loads the list
 * and subscribes to the "all items" and "item ignored" notification events, and each event reloads
 * the whole list. Sleeping removes every subscription this popup registered. SetNotificationItem
 * is the one path that rebuilds rows: it despawns the old rows, switches the content object
 * between its empty and non-empty states, spawns one row per item and then resets the scroll view.
 */
using System;
using UnityEngine;
using Solmevio.Localization;
using Solmevio.NotificationCenter;
using Solmevio.Patterns;
using Solmevio.Spawnpool;
using Solmevio.Trigger;
using Solmevio.Utils;

public class NotificationCenterPopup : GameBasePopup {
	[HeaderAttribute("NotificationCenterPopup")]
	[SerializeField] protected UIRenrenorLabel m_labelTitle;

	[SerializeField] protected SpawnPool m_poolMessageItem;
	[SerializeField] protected UITable m_tableMessages;

	[HeaderAttribute("Scroll")]
	[SerializeField] protected UIScrollView m_scrollItemsView;
	[HeaderAttribute("Contents")]
	[TooltipAttribute("Active: 1+ messages, deactivate: No message")]
	[SerializeField] protected UIRenrenorToggledObjects m_pMessageContent;

	protected NotificationItem[] m_vNotificationItem;

	/// <summary>
	/// Sets the table's reposition flag every frame so the table lays out its rows again on its
	/// next update, keeping them aligned if their sizes change.
	/// </summary>
	protected override void Update() {
		base.Update();
		if (m_tableMessages != null)
		{
			m_tableMessages.repositionNow = true;
		}
	}

	protected override void OnWake(){
		base.OnWake();

		Clear();

		AdjustScrollViewDepth(m_scrollItemsView, 1);
	}

    protected override void AfterWake() {
        base.AfterWake();
        UpdateData();

        // Both handlers reload the full list instead of patching it. They stay registered until
        // OnSleep removes them.
        RenrenorTriggerManager.AddEvent((Enum)NOTIFICATION_EVENT.NOTIFICATION_ALL_ITEM, OnSetItems);
        RenrenorTriggerManager.AddEvent((Enum)NOTIFICATION_EVENT.NOTIFICATION_ITEM_IGNORED, OnItemIgnored);
    }

	protected override void OnSleep(){
		base.OnSleep();

        RenrenorTriggerManager.RemoveEvent(this);
	}

	/// <summary>
	/// Despawns everything the pool holds and forgets the array, so rebuilds never leave old rows
	/// behind.
	/// </summary>
	public void Clear(){
		if(m_poolMessageItem != null) {
			m_poolMessageItem.DespawnAll();
		}

		m_vNotificationItem = null;
	}

	public void Refresh() {
		if(m_vNotificationItem != null) {

		}
	}

	public void SetNotificationItem(NotificationItem[] vNotificationItem) {
		Clear();
		m_vNotificationItem = vNotificationItem;

		// A null array and an empty array are handled the same way: the content toggle is switched
		// off and no rows are spawned.
		if(vNotificationItem == null || vNotificationItem.Length <= 0) {
			if(m_pMessageContent != null) {
				m_pMessageContent.SetToggle(false);
			}
		}
		else {
			if(m_pMessageContent != null) {
				m_pMessageContent.SetToggle(true);
			}

			if(m_poolMessageItem != null && m_tableMessages != null) {
				Transform tParent = m_tableMessages.transform;

				// The loop stops at the first failed spawn, so if the pool yields 3 rows for 5
				// items, only the first 3 items appear.
				for(int i = 0; i < m_vNotificationItem.Length; i++) {
					UIViewNotificationItem pMessage = m_poolMessageItem.Spawn<UIViewNotificationItem>();
					if(pMessage != null) {
						Transform tMessage = pMessage.transform;

						pMessage.SetNotificationItem(m_vNotificationItem[i], false);
						pMessage.gameObject.SetActive(true);

						// Only the first row hides its separator, so separators appear between
						// rows and not above the top one.
						pMessage.SetSeparatorVisible(i != 0);

						RenrenorNGUITools.Reparent(tParent, tMessage);
					}
					else {
						break;
					}
				}

				m_tableMessages.Reposition();
				// Deactivating and reactivating the scroll view makes its enable logic run again
				// with the new rows. ResetPosition then returns the view to its start.
				m_scrollItemsView.gameObject.SetActive(false);
				m_scrollItemsView.gameObject.SetActive(true);
				m_scrollItemsView.ResetPosition();
			}
		}
	}

    protected void UpdateData() {
        // If no NotificationManager instance exists, null is passed on and the popup shows the
        // empty state.
        NotificationItem[] vNotificationItem = null;
        if(SingletonClass<NotificationManager>.HasInstance()) {
            vNotificationItem = SingletonClass<NotificationManager>.GetInstance().GetNotificationAll<NotificationItem>();
        }

        SetNotificationItem(vNotificationItem);
    }

    protected void OnSetItems(RenrenorTriggerEvent pEvent) {
        UpdateData();
    }

    protected void OnItemIgnored(RenrenorTriggerEvent pEvent) {
        UpdateData();
    }
}
