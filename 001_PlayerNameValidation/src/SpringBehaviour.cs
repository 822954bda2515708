using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A spring on the track: the player touching it is thrown along a curve from where it stands,
/// shaped by the two bezier points, to the reach point, in m_Time seconds, and then falls on with
/// the speed it left the curve with.
/// </summary>
public class SpringBehaviour : MonoBehaviour
{
	#region Members
	public Transform m_ReachPosition;
	public Transform m_BezierStartPosition;
	public Transform m_BezierFinishPosition;
	public float m_Time = 1f;

	private bool m_bThrowing;
	#endregion

	public static event Action OnSpringJumpStart;

	private void OnTriggerEnter(Collider pOther)
	{
		Throw(pOther);
	}

	private void OnCollisionEnter(Collision pCollision)
	{
		Throw(pCollision.collider);
	}

	private void Throw(Collider pOther)
	{
		RunnerPlayer pPlayer = pOther.GetComponentInParent<RunnerPlayer>();
		if (m_bThrowing || pPlayer == null || pOther != pPlayer.CapsCollider)
		{
			return;
		}
		m_bThrowing = true;

		if (OnSpringJumpStart != null)
		{
			OnSpringJumpStart();
		}
		// Run on the player, so the flight ends properly even if this spring is despawned.
		pPlayer.StartCoroutine(Fly(pPlayer));
	}

	private IEnumerator Fly(RunnerPlayer pPlayer)
	{
		Rigidbody pBody = pPlayer.Rigidbody;
		MovementMotor pMotor = pPlayer.MovementMotor;
		if (pMotor != null)
		{
			pMotor.StartJump();
		}

		bool bWasKinematic = pBody.isKinematic;
		pBody.isKinematic = true;
		pBody.velocity = Vector3.zero;

		Vector3 p0 = pBody.position;
		Vector3 p1 = m_BezierStartPosition.position;
		Vector3 p2 = m_BezierFinishPosition.position;
		Vector3 p3 = m_ReachPosition.position;
		float fDuration = Mathf.Max(m_Time, Time.fixedDeltaTime);
		float fElapsed = 0f;
		Vector3 vLast = p0;
		Vector3 vVelocity = Vector3.zero;

		while (fElapsed < fDuration)
		{
			yield return new WaitForFixedUpdate();
			fElapsed += Time.fixedDeltaTime;
			Vector3 vPoint = Bezier(p0, p1, p2, p3, Mathf.Clamp01(fElapsed / fDuration));
			vVelocity = (vPoint - vLast) / Time.fixedDeltaTime;
			vLast = vPoint;
			pBody.position = vPoint;
		}

		pBody.isKinematic = bWasKinematic;
		pBody.velocity = vVelocity;
		if (pPlayer.MoveController != null)
		{
			pPlayer.MoveController.ResetJumpIdx();
		}
		m_bThrowing = false;
	}

	private static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
