/*
 * Times a special mode from the start trigger onward and hands each elapsed time to the virtual
 * ElapsedTime, which reports it as whole seconds. The medal goes to a low time, checked against
 * thresholds from gold down.
 */
using UnityEngine;

public class HurdlesJudge : SpecialJudge
{
	protected float m_fElapsedTime;

	#region Reward Variables
	[Header("Reward")]
	public float BronzeMedal = 0.9f;
	public float SilverMedal = 0.8f;
	public float GoldMedal = 0.6f;
	#endregion

	protected override void StartJudge ()
	{
		base.StartJudge ();

		m_bStartEventReceived = false;
		GameManager.LastSpecialGameJudge = this;
	}

	public override void ResumeJudge()
	{
		// Resuming restarts the judge and clears the start flag, so timing begins again at the
		// next start trigger.
		StartJudge();
	}

	protected override void UpdateFronStartTrigger ()
	{
		base.UpdateFronStartTrigger ();

		// m_fStartTime is set when the player crosses the start trigger.
		m_fElapsedTime = Time.time - m_fStartTime;

		ElapsedTime(m_fElapsedTime);

	}

	/// <summary>
	/// Virtual so that a subclass can report something other than elapsed time.
	/// </summary>
	public virtual void ElapsedTime(float fTime)
	{
		GameManager.PlayerDistance((int)fTime);
	}

	public override GameModeJudge.ModeReward GetReward ()
	{
		GameModeJudge.ModeReward ModeRew = new GameModeJudge.ModeReward();

		if (m_fElapsedTime <= GoldMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Gold;
		}
		else if (m_fElapsedTime <= SilverMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Silver;
		}
		else if (m_fElapsedTime <= BronzeMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Bronze;
		}
		else
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.None;
		}

		// Silver (2) gives 200 and None gives 0.
		ModeRew.IncreaseDash = (int)ModeRew.MedalEarn * 100;

		return ModeRew;		 
	}

}
