/*
 * Tracks how far the player has moved along x since the judge started, summing the segments run
 * between pauses. Each frame while running, UpdateJudge turns the x offset from a reference
 * position into an int. It reports the running total to GameManager.PlayerDistance only when that
 * value changes. PauseJudge folds the current segment into the stored sum, and ResumeJudge moves
 * the reference to where the player now stands, so movement while paused is not counted.
 */
using UnityEngine;

public class DistanceJudge : GameModeJudge
{
    public Vector3 m_vInitialPosition;

    public Transform m_pPlayerTransform;

    private int m_iCurrentDistance;
    private int m_iStoredDistance;

    /// <summary>
    /// Earlier segments plus the current one; for example, 40 stored and 12 current gives 52.
    /// </summary>
    public int Distance { get { return m_iStoredDistance + m_iCurrentDistance; } }

    protected override void Awake()
    {
        base.Awake();

        GameManager.GameJudge = this;
    }

    protected override void StartJudge()
    {
        base.StartJudge();

        m_iStoredDistance = 0;

        // Uses the player's transform only when none was assigned in the inspector.
        if (m_pPlayerTransform == null)
            m_pPlayerTransform = GameManager.Player.Transform;

        m_vInitialPosition = m_pPlayerTransform.position;
    }

    public override void PauseJudge()
    {
        base.PauseJudge();

        // Folding the segment in before zeroing it keeps Distance unchanged across the pause:
        // stored 40 and current 12 become stored 52 and current 0.
        m_iStoredDistance += m_iCurrentDistance;
        m_iCurrentDistance = 0;
    }

    public override void ResumeJudge()
    {
        base.ResumeJudge();

        // Moving the reference to the player's current position leaves out any distance covered
        // while paused.
        m_vInitialPosition = m_pPlayerTransform.position; ;
    }

    public override void ResetJudge()
    {
        base.ResetJudge();

        m_iStoredDistance = 0;
    }

    protected override void UpdateJudge()
    {
        base.UpdateJudge();

        int previousDistance = m_iCurrentDistance;
        // The cast truncates toward zero, so 3.9 units counts as 3 and -0.5 as 0, while leftward
        // movement gives negative values.
        m_iCurrentDistance = (int)(m_pPlayerTransform.position.x - m_vInitialPosition.x);

        if (previousDistance != m_iCurrentDistance)
        {
            GameManager.PlayerDistance(m_iStoredDistance + m_iCurrentDistance);
        }
    }

    public int DistanceFrom(Vector3 vPosition)
    {
        // Measures the given position against the current segment's reference rather than using
        // the last value computed in UpdateJudge.
        return (int)(vPosition.x - m_vInitialPosition.x) + m_iStoredDistance;
    }

	public override GameModeJudge.ModeReward GetReward()
	{
		// Left at its defaults: no medal and no dash increase.
		GameModeJudge.ModeReward ModeRew = new GameModeJudge.ModeReward();

		return ModeRew;
    }
}
