/*
 * Counts app sessions in PlayerPrefs. SessionId is the total count, and DaySessionId counts
 * sessions for the day stored in DayOfSession as DateTime.Today ticks. A new session is counted on
 * the first resume and on any resume after a pause longer than 60 seconds. OnIncreaseSession also
 * restarts the clock behind SessionTime. The static properties read and write PlayerPrefs
 * directly, so they work without an instance; SessionTime needs one.
 */
using UnityEngine;
using System;
using Solmevio.Patterns;

public class SessionTracker : SingletonComponent<SessionTracker> 
{
	#region PROPERTIES
	public static int SessionId
	{
		get 
		{ 
			return PlayerPrefs.GetInt("RenrenorSessionTracker.SessionId", 0); 
		}
		set 
		{
			PlayerPrefs.SetInt("RenrenorSessionTracker.SessionId", value);
		}
	}
	public static int DaySessionId
	{
		get
		{
			return PlayerPrefs.GetInt("RenrenorSessionTracker.DaySessionId", 0);
		}
		set
		{
			PlayerPrefs.SetInt("RenrenorSessionTracker.DaySessionId", value);
		}
	}
	public static long DayOfSession
	{
		get 
		{
			// Stored as a string because PlayerPrefs has no long setter; long.Parse throws if the
			// stored text is not a number.
			return long.Parse(PlayerPrefs.GetString ("RenrenorSessionTracker.DayOfSession", "0"));
		}
		set 
		{ 
			PlayerPrefs.SetString ("RenrenorSessionTracker.DayOfSession", value.ToString());
		}
	}
	public static float SessionTime
	{
		get
		{
			if(Instance)
			{
				// Seconds since the last counted session started; 0 when no instance exists.
				return (Time.realtimeSinceStartup - Instance.m_fStartSession);
			}
			
			return 0f;
		}
	}

	#endregion
	
	
	/// <summary>
	/// Pauses up to this many seconds resume the same session.
	/// </summary>
	private const float MaxSupportedTimeToAvoidCounting = 60f;
	private float m_fOnPauseEnterTime = 0f;
	private float m_fStartSession = 0f;
	private bool m_bFirstSession = true;

	#region MONO_BEHAVIOUR

	void Start()
	{
		DontDestroyOnLoad(this);
	}

	void OnApplicationPause(bool bPaused)
	{
		if(!bPaused)
		{
			// Paused at 100s and resumed at 130s gives 30, so no new session is counted. Resumed
			// at 200s gives 100, which is above 60, so a new one is counted.
			float fDiffAbs = Mathf.Abs(Time.realtimeSinceStartup - m_fOnPauseEnterTime);

			// m_bFirstSession makes the first resume count regardless of the pause length.
			if(m_bFirstSession || fDiffAbs > MaxSupportedTimeToAvoidCounting)
			{
				m_bFirstSession = false;
				OnIncreaseSession();
			}
		}
		else
		{
			m_fOnPauseEnterTime = Time.realtimeSinceStartup;
		}
	}
	#endregion

	#region FUNCTIONS
	void OnIncreaseSession()
	{
		SessionId += 1;
		
		// On a new day, the daily counter is reset before the increment below, so the day's first
		// session gets 1.
		if(DayOfSession != DateTime.Today.Ticks) 
		{
			DayOfSession = DateTime.Today.Ticks;
			DaySessionId = 0;
		}
		
		DaySessionId += 1;
		
		m_fStartSession = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// True before any session has been counted today and during the first session of today, because
	/// OnIncreaseSession resets the counter and then increments it.
	/// </summary>
	public static bool IsFirstSessionOfDay()
	{
		return DayOfSession != DateTime.Today.Ticks || DaySessionId <= 1;
	}
	
	public static bool IsFirstSession()
	{
		// True until the first OnIncreaseSession call, or until SetSessionId stores a non-zero
		// value.
		return SessionId == 0;
	}
	#endregion
	
	public static void SetSessionId(int iSessionId)
	{
		SessionId = iSessionId;
	}
}
