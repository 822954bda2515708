/*
 * Scores a jump: once the player crosses the start trigger, the x distance from that point is
 * reported whenever its whole-unit value changes. The first OnGrounded event after that point
 * fails the mode. PauseJudge removes the landing handler, including the pause made by OnGameFail.
 * The medal depends on the last measured distance.
 */
using UnityEngine;

public class LongJumpJudge : SpecialJudge
{

	private int m_iCurrentDistance;
	private int m_iStoredDistance;

	MovementMotor m_pMovementMotor;

	Vector3 m_vInitialPosition;

	#region Reward Variables
	[Header("Reward by distance")]
	public float BronzeMedal = 100f;
	public float SilverMedal = 200f;
	public float GoldMedal = 300f;
	#endregion

	protected override void StartJudge ()
	{
		base.StartJudge();

		// The motor is fetched once and reused on later starts.
		if(m_pMovementMotor == null)
			m_pMovementMotor = GameManager.Player.MovementMotor;

    }

	public override void PauseJudge ()
	{
		base.PauseJudge ();

		// Removing the handler stops landings outside an attempt from failing the mode; in C#,
		// removing a handler that was never added has no effect.
		m_pMovementMotor.OnGrounded -= OnGrounded;
	}

	protected override void OnStartTriggerEnter()
	{
		base.OnStartTriggerEnter(); //! Call parent method

		// The handler is added only after crossing the start trigger, so being grounded before the
		// jump does not count.
		m_pMovementMotor.OnGrounded += OnGrounded;
		m_vInitialPosition = m_pMovementMotor.cachedTransform.position;
	}

	protected override void UpdateFronStartTrigger ()
	{
		base.UpdateFronStartTrigger (); //! Call parent method

		// Get distance
		int previousDistance = m_iCurrentDistance;
		// Truncated toward zero, so a jump of 250.8 units counts as 250.
		m_iCurrentDistance = (int)(m_pMovementMotor.cachedTransform.position.x - m_vInitialPosition.x);

		if (previousDistance != m_iCurrentDistance)
		{
			GameManager.PlayerDistance(m_iStoredDistance + m_iCurrentDistance);
		}
	}

	public override GameModeJudge.ModeReward GetReward ()
	{
		GameModeJudge.ModeReward ModeRew = new GameModeJudge.ModeReward();

		// Strictly greater than the thresholds: 250 gives Silver and exactly 300 also gives
		// Silver. A distance at or below 100 leaves the default None, so IncreaseDash is 0.
		if (m_iCurrentDistance > GoldMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Gold;
		}
		else if (m_iCurrentDistance > SilverMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Silver;
		}
		else if (m_iCurrentDistance > BronzeMedal)
		{
			ModeRew.MedalEarn = GameModeJudge.ModeReward.Medal.Bronze;
		}
		
		ModeRew.IncreaseDash = (int)ModeRew.MedalEarn * 100;

		return ModeRew;
	}

	#region EVENTS

	private void OnGrounded()
	{
		// Landing ends the attempt as a failure; OnGameFail pauses the judge, which removes this
		// handler.
		OnGameFail();
	}


	#endregion
}
