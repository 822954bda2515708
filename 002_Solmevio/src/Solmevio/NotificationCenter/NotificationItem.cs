using System;
using UnityEngine;

using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Localization;

namespace Solmevio.NotificationCenter
{
	/// <summary>
	/// One message of the notification center, as the server sends it:
	/// {"id", "date" (unix seconds), "title", "description", "short_description", "action",
	/// "action_param", "action_text", "read"}. Read and deleted (ignored) marks are kept on the
	/// device per id, so they survive the next download of the list.
	/// </summary>
	public class NotificationItem : JsonObjectData
	{
		protected const string PREFS_READ = "NotificationCenter.Read.";
		protected const string PREFS_IGNORED = "NotificationCenter.Ignored.";

		protected int m_iId;
		protected DateTime m_stDate;
		protected string m_sTitle;
		protected string m_sDescription;
		protected string m_sShortDescription;
		protected string m_sAction;
		protected string m_sActionParam;
		protected string m_sActionText;

		protected bool m_bRead;
		protected bool m_bIgnored;
		protected bool m_bExpanded;

		public override void FromJsonObject(JsonObjectHelper pData)
		{
			if (pData == null || !pData.IsInitialized())
			{
				return;
			}

			m_iId = pData.GetInt("id", -1);
			m_stDate = DateTimeOffset.FromUnixTimeSeconds(pData.GetLong("date", 0)).LocalDateTime;
			m_sTitle = pData.GetString("title", string.Empty);
			m_sDescription = pData.GetString("description", string.Empty);
			m_sShortDescription = pData.GetString("short_description", string.Empty);
			m_sAction = pData.GetString("action", string.Empty);
			m_sActionParam = pData.GetString("action_param", string.Empty);
			m_sActionText = pData.GetString("action_text", string.Empty);

			m_bRead = pData.GetBool("read") || PlayerPrefs.GetInt(PREFS_READ + m_iId, 0) == 1;
			m_bIgnored = PlayerPrefs.GetInt(PREFS_IGNORED + m_iId, 0) == 1;
			m_bExpanded = false;
		}

		#region Accessors

		public int GetId()
		{
			return m_iId;
		}

		public DateTime GetDate()
		{
			return m_stDate;
		}

		public string GetTitle()
		{
			return Lokaki.ReplaceDynamicTags(m_sTitle);
		}

		/// <summary>
		/// The short text while collapsed (when there is one), the whole text once expanded.
		/// </summary>
		public string GetDescription()
		{
			return Lokaki.ReplaceDynamicTags(HasShortDescription() && !m_bExpanded ? m_sShortDescription : m_sDescription);
		}

		public bool HasShortDescription()
		{
			return !string.IsNullOrEmpty(m_sShortDescription) && m_sShortDescription != m_sDescription;
		}

		public bool HasAction()
		{
			return !string.IsNullOrEmpty(m_sAction);
		}

		public string GetActionText()
		{
			return Lokaki.ReplaceDynamicTags(m_sActionText);
		}

		public bool IsRead()
		{
			return m_bRead;
		}

		public bool IsIgnored()
		{
			return m_bIgnored;
		}

		public bool IsExpanded()
		{
			return m_bExpanded;
		}

		public void SetExpanded(bool bExpanded)
		{
			m_bExpanded = bExpanded;
		}

		#endregion
		#region State changes

		public void SetRead(bool bRead)
		{
			if (m_bRead == bRead)
			{
				return;
			}

			m_bRead = bRead;
			PlayerPrefs.SetInt(PREFS_READ + m_iId, bRead ? 1 : 0);
			PlayerPrefs.Save();

			RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnItemChangedRead, this);
			SingletonClass<NotificationManager>.GetInstance().OnItemChanged();
		}

		/// <summary>
		/// Deletes the message for the player: it is no longer listed.
		/// </summary>
		public void MarkAsIgnore()
		{
			if (m_bIgnored)
			{
				return;
			}

			m_bIgnored = true;
			PlayerPrefs.SetInt(PREFS_IGNORED + m_iId, 1);
			PlayerPrefs.Save();

			RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnItemIgnored, this);
			SingletonClass<NotificationManager>.GetInstance().OnItemChanged();
		}

		/// <summary>
		/// Runs the message's action and marks it read; returns whether the action was handled.
		/// The base handles "OpenUrl"; subclasses add the game's actions.
		/// </summary>
		public virtual bool DoAction()
		{
			SetRead(true);

			if (m_sAction == "OpenUrl" && !string.IsNullOrEmpty(m_sActionParam))
			{
				Application.OpenURL(m_sActionParam);
				return true;
			}
			return false;
		}

		#endregion
	}
}
