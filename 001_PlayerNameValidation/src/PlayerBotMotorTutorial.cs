using UnityEngine;

/// <summary>
/// Plays the runner during the tutorial: on the ground it jumps, as a player would by holding the
/// jump for m_JumpHoldTime, when the ground ahead ends (m_CheckPlatforms), an obstacle is ahead
/// (m_CheckObstacles) or a coin or power-up hangs ahead within a jump (m_CheckPickups). "Ahead" is
/// the distance run in m_ReactionTime.
/// </summary>
public class PlayerBotMotorTutorial : MonoBehaviour
{
	#region Members
	public MovementMotor motor;
	public bool m_CheckObstacles;
	public bool m_CheckPickups;
	public bool m_CheckPlatforms;
	public float m_ReactionTime = 0.3f;
	public float m_JumpHoldTime = 0.21f;
	/// <summary>Objects lower than this above the player are in its way.</summary>
	public float m_ObstacleHeight = 1.5f;
	/// <summary>Pickups higher than this above the player are out of reach.</summary>
	public float m_PickupReach = 4f;

	private const int GROUND_MASK = 2048;
	private const float GROUND_PROBE = 20f;

	private float m_fHoldLeft;
	#endregion

	private void OnDisable()
	{
		if (m_fHoldLeft > 0f && motor != null)
		{
			motor.Jump = false;
		}
		m_fHoldLeft = 0f;
	}

	private void Update()
	{
		if (motor == null)
		{
			return;
		}

		if (m_fHoldLeft > 0f)
		{
			m_fHoldLeft -= Time.deltaTime;
			motor.Jump = m_fHoldLeft > 0f;
			return;
		}

		if (motor.IsGrounded && ShouldJump())
		{
			motor.Jump = true;
			m_fHoldLeft = m_JumpHoldTime;
		}
	}

	private bool ShouldJump()
	{
		Vector3 vPosition = motor.cachedTransform.position;
		float fAhead = motor.Speed * m_ReactionTime + 0.5f;

		if (m_CheckPlatforms && !Physics.Raycast(vPosition + new Vector3(fAhead, 1f, 0f), -Vector3.up, GROUND_PROBE, GROUND_MASK))
		{
			return true;
		}

		if (!m_CheckObstacles && !m_CheckPickups)
		{
			return false;
		}
		foreach (PlatformInteractionObject pObject in FindObjectsOfType<PlatformInteractionObject>())
		{
			Vector3 vDelta = pObject.cachedTransform.position - vPosition;
			if (vDelta.x < 0f || vDelta.x > fAhead)
			{
				continue;
			}
			bool bObstacle = pObject.IsObstacle();
			if (bObstacle && m_CheckObstacles && vDelta.y < m_ObstacleHeight)
			{
				return true;
			}
			if (!bObstacle && m_CheckPickups && vDelta.y > m_ObstacleHeight && vDelta.y < m_PickupReach)
			{
				return true;
			}
		}
		return false;
	}
}
