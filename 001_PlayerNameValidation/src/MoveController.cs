using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Turns the jump input into jumps: a press holds the motor's jump flag, and a jump is started on
/// the ground when that flag turns on, or in the air by a press while air jumps remain. Each jump
/// enables the next motor in jumps; JumpCount of them may be used before landing again.
/// </summary>
public class MoveController : MonoBehaviour
{
	#region Members
	public MovementMotor motor;
	/// <summary>
	/// The jump motors in the order they are used: the first from the ground, the next ones in the
	/// air.
	/// </summary>
	public List<JumpMovementMotor> jumps = new List<JumpMovementMotor>();

	[SerializeField]
	private int m_JumpCount = 1;

	private int m_iJumpIdx;
	private bool m_bUnlimitedJump;
	private bool m_bLastJump;
	private bool m_bJumpRequested;
	#endregion

	#region Events
	public event Action OnJump;
	public event Action OnJumpAgain;
	#endregion

	#region Properties
	/// <summary>
	/// How many of the jumps may be used before landing.
	/// </summary>
	public int JumpCount
	{
		get { return m_JumpCount; }
		set { m_JumpCount = value; }
	}

	/// <summary>
	/// While set, every jump motor may be used whatever JumpCount is, and the last one again once
	/// all are spent; each motor still refuses while it waits for a landing.
	/// </summary>
	public bool UmlimitedJump
	{
		set { m_bUnlimitedJump = value; }
	}

	public float HorizontalSpeed
	{
		get { return motor.Speed; }
	}

	/// <summary>
	/// The take-off speed of the highest first jump, v = sqrt(2gh).
	/// </summary>
	public float VerticalSpeed
	{
		get
		{
			float fHeight = 0f;
			if (jumps.Count > 0)
			{
				AdvancedJumpMovementMotor pAdvanced = jumps[0] as AdvancedJumpMovementMotor;
				BasicJumpMovementMotor pBasic = jumps[0] as BasicJumpMovementMotor;
				if (pAdvanced != null)
				{
					fHeight = pAdvanced.maxHeight;
				}
				else if (pBasic != null)
				{
					fHeight = pBasic.height;
				}
			}
			return Mathf.Sqrt(2f * Mathf.Max(0f, fHeight) * -Physics.gravity.y);
		}
	}
	#endregion

	#region Lifecycle
	private void Awake()
	{
		if (motor == null)
		{
			motor = GetComponent<MovementMotor>();
		}
		motor.OnGrounded += ResetJumpIdx;
	}

	private void OnDestroy()
	{
		if (motor != null)
		{
			motor.OnGrounded -= ResetJumpIdx;
		}
	}

	private void OnDisable()
	{
		m_bJumpRequested = false;
	}

	private void Update()
	{
		if (InputController.HasInstance())
		{
			InputController pInput = InputController.GetInstance();
			if (pInput.TouchBegan())
			{
				OnJumpPress(true);
			}
			else if (pInput.TouchReleased())
			{
				OnJumpPress(false);
			}
		}

		// The jump flag can also be raised by code (tutorial, long-jump start); on the ground that
		// starts a jump as a press would.
		bool bJump = motor.Jump;
		if (bJump && !m_bLastJump && motor.IsGrounded)
		{
			m_bJumpRequested = true;
		}
		m_bLastJump = bJump;

		if (m_bJumpRequested)
		{
			m_bJumpRequested = false;
			TryJump();
		}
	}
	#endregion

	#region Jumps
	/// <summary>
	/// Jump button handler: a press holds the jump and asks for a jump, a release lets it go.
	/// Ignored while this controller is off.
	/// </summary>
	public void OnJumpPress(bool bPress)
	{
		if (!isActiveAndEnabled)
		{
			return;
		}
		motor.Jump = bPress;
		if (bPress && motor.Jump)
		{
			m_bJumpRequested = true;
		}
	}

	public void ResetJumpIdx()
	{
		m_iJumpIdx = 0;
	}

	private void TryJump()
	{
		bool bGrounded = motor.IsGrounded;
		if (bGrounded)
		{
			m_iJumpIdx = 0;
		}

		int iLimit = m_bUnlimitedJump ? jumps.Count : Mathf.Min(m_JumpCount, jumps.Count);
		if (m_iJumpIdx >= iLimit)
		{
			if (!m_bUnlimitedJump || jumps.Count == 0)
			{
				return;
			}
			m_iJumpIdx = jumps.Count - 1;
		}

		JumpMovementMotor pJump = jumps[m_iJumpIdx];
		if (pJump == null || pJump.Done)
		{
			return;
		}

		// Enabling a jump motor is what starts its jump.
		pJump.enabled = false;
		pJump.enabled = true;

		int iJumpNumber = m_iJumpIdx++;
		motor.StartJump();

		if (iJumpNumber == 0)
		{
			if (OnJump != null)
			{
				OnJump();
			}
		}
		else if (OnJumpAgain != null)
		{
			OnJumpAgain();
		}

		GameManager.PlayerJump(bGrounded, motor.cachedTransform.position, iJumpNumber);
	}
	#endregion
}
