/*
 * Countdown variant of the hurdles judge: it reports the seconds left instead of the seconds
 * elapsed and fails the mode when they run out. The medal depends on the fraction of Timeout used,
 * compared with the inherited thresholds.
 */
using UnityEngine;

public class TimeoutJudge : HurdlesJudge
{
	protected float m_fRemainingTime;

	public float Timeout = 20f;

	protected override void StartJudge ()
	{
		base.StartJudge();

		m_bStartEventReceived = false;

		GameManager.LastSpecialGameJudge = this;
	}


	public override void ResumeJudge()
	{
		StartJudge();
	}


	public override void ElapsedTime(float fTime)
	{

		// With a Timeout of 20 and 5 seconds elapsed, 15 remain and 15 is reported.
		m_fRemainingTime = Timeout - fTime;

		// Clamped at zero; OnTimeout fails the mode, which pauses the judge and stops further
		// updates.
		if(m_fRemainingTime <= 0)
		{
			m_fRemainingTime = 0;
			OnTimeout ();
		}

		GameManager.PlayerDistance((int)m_fRemainingTime);
	}

    public override GameModeJudge.ModeReward  GetReward (){

		GameModeJudge.ModeReward ModeRew = new GameModeJudge.ModeReward();

		//! Calculate the Medal
		float fTimeoutPercent = (Timeout - m_fRemainingTime) / Timeout;

		if (fTimeoutPercent <= GoldMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Gold;
		}
		else if (fTimeoutPercent <= SilverMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Silver;
		}
		else if (fTimeoutPercent <= BronzeMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Bronze;
		}
		else
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.None;
		}

		ModeRew.IncreaseDash = (int)ModeRew.MedalEarn * 100;

		return ModeRew;
    }

	#region Events

	private void OnTimeout()
	{
		// Running out of time counts as a loss.
		OnGameFail();
	}

	#endregion
}
