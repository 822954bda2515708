using UnityEngine;

/// <summary>
/// Tells when a period has ended, counted in real time so it runs while the game is paused: the
/// period is the interval times the delay rate, in seconds.
/// </summary>
public class ClbTimingChecker
{
	protected float m_fInterval;
	protected float m_fDelayRate = 1f;
	protected float m_fStart;

	public ClbTimingChecker(float fInterval)
	{
		m_fInterval = fInterval;
		m_fStart = Time.realtimeSinceStartup;
	}

	public void SetDelayRate(float fDelayRate)
	{
		m_fDelayRate = fDelayRate;
	}

	/// <summary>
	/// True once the period has passed since the last restart; bRestart then starts the next period.
	/// </summary>
	public bool MayEndFrame(bool bRestart)
	{
		float fNow = Time.realtimeSinceStartup;
		if (fNow - m_fStart < m_fInterval * m_fDelayRate)
		{
			return false;
		}

		if (bRestart)
		{
			m_fStart = fNow;
		}
		return true;
	}
}
