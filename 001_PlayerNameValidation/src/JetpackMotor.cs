using UnityEngine;
using System;

/// <summary>
/// The jetpack of its floor (the beach): while the player runs on a platform of m_Floor, holding
/// the input flies the player up, to at most m_MaxHeight above the ground it left, and letting go
/// glides it down; the normal jump is blocked meanwhile.
/// </summary>
public class JetpackMotor : MonoBehaviour
{
	#region Members
	public MovementMotor motor;
	public Platform.Floor m_Floor = Platform.Floor.Mod_1;
	/// <summary>Upward acceleration while flying, on top of cancelling gravity.</summary>
	public float m_UpAcceleration = 30f;
	public float m_MaxUpSpeed = 8f;
	public float m_MaxHeight = 10f;
	/// <summary>Share of gravity felt while gliding down.</summary>
	public float m_GlideForce = 0.4f;

	private bool m_bActive;
	private bool m_bGoingUp;
	private float m_fGroundY;
	#endregion

	public static event Action OnStartGoingUp;
	public static event Action OnStartGoingDown;

	private void Awake()
	{
		GameCycle.OnGameReset += OnGameReset;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameReset -= OnGameReset;
	}

	private void OnDisable()
	{
		SetActive(false);
	}

	private void Update()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (motor == null && pPlayer != null)
		{
			motor = pPlayer.MovementMotor;
		}
		if (motor == null)
		{
			return;
		}

		PlatformPosition pPlatform = pPlayer != null ? pPlayer.CurrentPlatform : null;
		SetActive(pPlatform != null && pPlatform.CurrentFloor == m_Floor);
		if (!m_bActive)
		{
			return;
		}
		// Landing clears the glide, so it is asked for again every frame.
		motor.Glide = true;

		bool bUp = InputController.HasInstance() && InputController.GetInstance().IsTouching();
		if (bUp == m_bGoingUp)
		{
			return;
		}
		m_bGoingUp = bUp;
		if (bUp)
		{
			if (motor.IsGrounded)
			{
				motor.StartJump();
			}
			if (OnStartGoingUp != null)
			{
				OnStartGoingUp();
			}
		}
		else if (OnStartGoingDown != null)
		{
			OnStartGoingDown();
		}
	}

	private void FixedUpdate()
	{
		if (!m_bActive || motor == null)
		{
			return;
		}
		Rigidbody pBody = motor.Body;
		if (motor.IsGrounded)
		{
			m_fGroundY = pBody.position.y;
		}
		if (!m_bGoingUp)
		{
			return;
		}

		Vector3 vVelocity = pBody.velocity;
		if (pBody.position.y >= m_fGroundY + m_MaxHeight)
		{
			// At the ceiling the climb stops and the body hovers.
			vVelocity.y = Mathf.Min(vVelocity.y, 0f);
			pBody.velocity = vVelocity;
			pBody.AddForce(-Physics.gravity, ForceMode.Acceleration);
		}
		else if (vVelocity.y < m_MaxUpSpeed)
		{
			pBody.AddForce(-Physics.gravity + Vector3.up * m_UpAcceleration, ForceMode.Acceleration);
		}
		else
		{
			pBody.AddForce(-Physics.gravity, ForceMode.Acceleration);
		}
	}

	private void SetActive(bool bActive)
	{
		if (m_bActive == bActive)
		{
			return;
		}
		m_bActive = bActive;
		if (motor == null)
		{
			return;
		}
		motor.BlockJump = bActive;
		motor.Glide = false;
		if (bActive)
		{
			motor.GlideForce = m_GlideForce;
			m_fGroundY = motor.Body.position.y;
		}
		else
		{
			motor.GlideForce = 1f;
			if (m_bGoingUp)
			{
				m_bGoingUp = false;
				if (OnStartGoingDown != null)
				{
					OnStartGoingDown();
				}
			}
		}
	}

	private void OnGameReset()
	{
		SetActive(false);
	}
}
