using UnityEngine;
using System;

/// <summary>
/// Carries the player forward through the air for a distance (the activation value, in run units),
/// unharmed, at m_Height above the ground below and ahead; then drops the player back into the run.
/// The body is moved by this script while the dash runs (the movement motors pause on OnStart), and
/// pickups on the way are still touched.
/// </summary>
public class Dash : PowerUpBehaviour
{
	#region Members
	public float m_Speed = 40f;
	public float m_Height = 3f;
	/// <summary>How far ahead the ground is probed, so the dash rises before higher platforms.</summary>
	public float m_LookAhead = 4f;

	/// <summary>Layer mask of the ground the runner stands on.</summary>
	private const int GROUND_MASK = 2048;
	private const float PROBE_HEIGHT = 50f;

	private float m_fEndX;
	private float m_fTargetY;
	private bool m_bWasKinematic;
	private bool m_bWasInvincible;
	#endregion

	public static event Action OnStart;
	public static event Action OnFinish;

	public override void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer != null)
		{
			Vector3 vPosition = pPlayer.Transform.position;
			m_fEndX = vPosition.x + Mathf.Max(0f, fValue);
			m_fTargetY = vPosition.y;
		}
		base.Activate(fValue, fTime, pOnFinishEvt);
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer != null)
		{
			Rigidbody pBody = pPlayer.Rigidbody;
			m_bWasKinematic = pBody.isKinematic;
			pBody.isKinematic = true;
			pBody.velocity = Vector3.zero;

			Health pHealth = pPlayer.Health;
			if (pHealth != null)
			{
				m_bWasInvincible = pHealth.Invincible;
				pHealth.Invincible = true;
			}
		}

		if (OnStart != null)
		{
			OnStart();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer != null)
		{
			Rigidbody pBody = pPlayer.Rigidbody;
			pBody.isKinematic = m_bWasKinematic;
			MovementMotor pMotor = pPlayer.MovementMotor;
			pBody.velocity = pMotor != null ? pMotor.MovementDirection.normalized * pMotor.Speed : Vector3.zero;

			Health pHealth = pPlayer.Health;
			if (pHealth != null)
			{
				pHealth.Invincible = m_bWasInvincible;
			}
		}

		if (OnFinish != null)
		{
			OnFinish();
		}
	}

	private void FixedUpdate()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
		{
			Deactivate();
			return;
		}

		Transform pTransform = pPlayer.Transform;
		Vector3 vPosition = pTransform.position;
		if (vPosition.x >= m_fEndX)
		{
			Deactivate();
			return;
		}

		float fGround;
		if (GroundHeight(vPosition, out fGround))
		{
			m_fTargetY = fGround + m_Height;
		}
		float fAhead;
		if (GroundHeight(vPosition + Vector3.right * m_LookAhead, out fAhead))
		{
			m_fTargetY = Mathf.Max(m_fTargetY, fAhead + m_Height);
		}

		float fStep = Time.fixedDeltaTime;
		vPosition.x = Mathf.Min(m_fEndX, vPosition.x + m_Speed * fStep);
		float fClimb = m_Speed * fStep;
		vPosition.y += Mathf.Clamp(m_fTargetY - vPosition.y, -fClimb, fClimb);
		pTransform.position = vPosition;
	}

	/// <summary>
	/// Top of the ground at the given x, probed straight down from high above.
	/// </summary>
	private static bool GroundHeight(Vector3 vPosition, out float fHeight)
	{
		RaycastHit pHit;
		Vector3 vFrom = new Vector3(vPosition.x, vPosition.y + PROBE_HEIGHT, vPosition.z);
		if (Physics.Raycast(vFrom, -Vector3.up, out pHit, PROBE_HEIGHT * 2f, GROUND_MASK))
		{
			fHeight = pHit.point.y;
			return true;
		}
		fHeight = 0f;
		return false;
	}
}
