/*
 * Holds an analytics event's name, timed flag and string parameters, whose list is created only
 * when the first parameter is added. SetParams and AddParams both append to that list.
 */
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Web;

namespace Solmevio.Analytics
{
	public class RenrenorAnalyticEvent
	{
		public string m_sEventName;
		public bool m_bIsTimed;
		public List<string> m_sParams;

		public RenrenorAnalyticEvent()
		{
			m_bIsTimed = false;
			m_sParams = null;
		}

		public RenrenorAnalyticEvent(string sEventName, bool bTimed = false)
		{
			m_sEventName = sEventName;
			m_bIsTimed = bTimed;
			m_sParams = null;
		}

		/// <summary>
		/// Creates the list on first use, so m_sParams stays null for an event that never gets
		/// parameters.
		/// </summary>
		protected List<string> GetParams()
		{
			if (m_sParams == null)
			{
				m_sParams = new List<string>();
			}
			
			return m_sParams; 
		}
		
		/// <summary>
		/// Appends exactly like AddParams, so entries from earlier calls are kept rather than
		/// replaced.
		/// </summary>
		public void SetParams(params string[] sParams)
		{
			for (int i = 0; i < sParams.Length; i++)
			{
				GetParams().Add(sParams[i]);
			}
		}
		
		public void AddParams(params string[] sParams)
		{
			for (int i = 0; i < sParams.Length; i++)
			{
				GetParams().Add(sParams[i]);
			}			
		}
		
		public void SetTimed(bool bTimed)
		{
			m_bIsTimed = bTimed;
		}
		
		public void PushLog()
		{
		}
	}
}
