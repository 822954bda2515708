using System.Collections;
using System.Collections.Generic;

using Solmevio.Patterns;
using Solmevio.JSON;
using Solmevio.Trigger;

namespace Solmevio.NotificationCenter
{
	/// <summary>
	/// Holds the player's notifications and tells listeners when they change (NOTIFICATION_EVENT).
	/// </summary>
	public class NotificationManager : SingletonClass<NotificationManager>
	{
		protected NotificationItem[] m_vNotifications;
		protected bool m_bHadUnread;

		public NotificationManager()
		{
		}

		public void Clear()
		{
			m_vNotifications = null;
			m_bHadUnread = false;
			RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.CLEAR_ALL);
			RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnSetItems, null);
		}

		public void SetNotifications(NotificationItem[] vNotifications)
		{
			m_vNotifications = vNotifications;
			RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnSetItems, new object[] { vNotifications });

			m_bHadUnread = HasUnread();
			if (m_bHadUnread)
			{
				RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.NEW);
			}
		}

		public void SetNotifications<T>(ArrayList lObjects) where T : NotificationItem, new()
		{
			SetNotifications(lObjects != null ? JsonObjectHelper.ParseJsonArray<T>(lObjects) : null);
		}

		/// <summary>
		/// The notifications the player has not deleted (empty when there are none).
		/// </summary>
		public T[] GetNotificationAll<T>() where T : NotificationItem
		{
			List<T> lReturn = new List<T>();
			if (m_vNotifications != null)
			{
				for (int i = 0; i < m_vNotifications.Length; i++)
				{
					T pItem = m_vNotifications[i] as T;
					if (pItem != null && !pItem.IsIgnored())
					{
						lReturn.Add(pItem);
					}
				}
			}
			return lReturn.ToArray();
		}

		public bool HasUnread()
		{
			if (m_vNotifications != null)
			{
				for (int i = 0; i < m_vNotifications.Length; i++)
				{
					if (m_vNotifications[i] != null && !m_vNotifications[i].IsRead() && !m_vNotifications[i].IsIgnored())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Called by an item read or deleted: READ_ALL when the last unread one is gone.
		/// </summary>
		public void OnItemChanged()
		{
			if (m_bHadUnread && !HasUnread())
			{
				m_bHadUnread = false;
				RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.READ_ALL);
			}
		}
	}
}
