/*
 * Launches a RunnerPlayer upward when its capsule collider touches this object, by trigger or by
 * collision. It then calls the motor's StartJump and the controller's ResetJumpIdx where present,
 * and raises the static OnTrampolineJump event.
 */
using UnityEngine;
using System;

/// <summary>
/// Bounces the player touching it up to m_JumpHeight, with its air jumps given back.
/// </summary>
public class Trampoline : MonoBehaviour
{
	public float m_JumpHeight = 8f;

	public static event Action OnTrampolineJump;

	private void OnTriggerEnter(Collider pOther)
	{
		Bounce(pOther);
	}

	private void OnCollisionEnter(Collision pCollision)
	{
		Bounce(pCollision.collider);
	}

	private void Bounce(Collider pOther)
	{
		RunnerPlayer pPlayer = pOther.GetComponentInParent<RunnerPlayer>();
		// Any other collider is ignored, including other colliders under the same player.
		if (pPlayer == null || pOther != pPlayer.CapsCollider)
		{
			return;
		}

		// v = sqrt(2gh)
		Rigidbody pBody = pPlayer.Rigidbody;
		Vector3 vVelocity = pBody.velocity;
		// Only the vertical speed is replaced. With gravity at -9.81, a height of 8 gives
		// sqrt(156.96), about 12.5.
		vVelocity.y = Mathf.Sqrt(2f * m_JumpHeight * -Physics.gravity.y);
		pBody.velocity = vVelocity;

		if (pPlayer.MovementMotor != null)
		{
			pPlayer.MovementMotor.StartJump();
		}
		if (pPlayer.MoveController != null)
		{
			pPlayer.MoveController.ResetJumpIdx();
		}
		if (OnTrampolineJump != null)
		{
			OnTrampolineJump();
		}
	}
}
