/*
 * Holds a snapshot of one achievement's state behind Unity's IAchievement interface, and only id
 * and percentCompleted can change after construction. Progress is reported through the owning
 * IRenrenorSocialGameCenter rather than Unity's Social API.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Solmevio.Social.GameCenter
{
	public class RenrenorAchievementData : IAchievement 
	{
		private IRenrenorSocialGameCenter	m_pOwner;

		private bool 					m_bCompleted;
		private bool 					m_bHidden;
		private string 					m_sId;
		private DateTime 				m_dtLastReportedDate;
		private double 					m_dPercentCompleted;


		public RenrenorAchievementData(IRenrenorSocialGameCenter pOwner, 	bool bCompleted, bool bHidden, 
																string sId, DateTime dtLastReportedDate, double dPercentCompleted)
		{
			m_pOwner = pOwner;
			m_bCompleted = bCompleted;
			m_bHidden = bHidden;
			m_sId = sId;
			m_dtLastReportedDate = dtLastReportedDate;
			m_dPercentCompleted = dPercentCompleted;

		}

		/// <summary>
		/// Sends the current id and percentCompleted, narrowed from double to float, to the owner's
		/// PushAchievement, so values changed through the setters are what gets reported.
		/// </summary>
		public void ReportProgress (Action<bool> callback)
		{
			m_pOwner.PushAchievement( id, (float)percentCompleted );
		}

		public bool completed
		{
			get 	{return m_bCompleted;}
		}

		public bool hidden
		{
			get 	{return m_bHidden;}
		}

		public string id
		{
			get 	{return m_sId;		}
			set		{m_sId = value;		}
		}

		public DateTime lastReportedDate
		{
			get 	{return m_dtLastReportedDate;	}
		}

		public double percentCompleted
		{
			get 	{return m_dPercentCompleted;	}
			set		{m_dPercentCompleted = value;	}
		}

	}
}
