using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// A pausable stopwatch over the engine clock: real (unscaled) time by default, scaled game time
	/// when asked. Start on a running stopwatch keeps counting; Stop keeps the elapsed time; Reset
	/// stops it and clears the elapsed time.
	/// </summary>
	public class RenrenorStopwatch
	{
		protected bool m_bScaledTime;
		protected bool m_bRunning;
		protected float m_fStartTime;
		protected float m_fElapsed;

		public RenrenorStopwatch() : this(false)
		{
		}

		public RenrenorStopwatch(bool bScaledTime)
		{
			m_bScaledTime = bScaledTime;
		}

		protected float Now()
		{
			return m_bScaledTime ? Time.time : Time.realtimeSinceStartup;
		}

		public void Start()
		{
			if (!m_bRunning)
			{
				m_bRunning = true;
				m_fStartTime = Now();
			}
		}

		public void Stop()
		{
			if (m_bRunning)
			{
				m_fElapsed += Now() - m_fStartTime;
				m_bRunning = false;
			}
		}

		public void Reset()
		{
			m_bRunning = false;
			m_fElapsed = 0f;
		}

		/// <summary>
		/// Seconds counted so far, including the running span.
		/// </summary>
		public float GetTimePast()
		{
			return m_bRunning ? m_fElapsed + Now() - m_fStartTime : m_fElapsed;
		}
	}
}
