/*
 * Drives a biker's animator from gameplay events and tilts the chosen player mesh with vertical
 * speed. OnEnable subscribes to jump, grounded, jetpack, trampoline and spring events, then plays
 * the start trigger. OnDisable removes the same handlers, plays the death particle effect and
 * stops the looping jetpack sound. Each event handler maps to one animator trigger registered
 * through the base class. Update feeds horizontal speed to the animator and eases the mesh angle
 * every frame.
 */
using UnityEngine;

public class BikerAnimation : RenrenorAnimatorAnimation
{
	public const string m_OnStart = "OnStart";
	public const string m_OnJump = "OnJump";
	public const string m_OnJumpAgain = "OnJumpAgain";
	public const string m_OnGrounded = "OnGrounded";
	public const string m_OnSpringJump = "OnSpringJump";
	public const string m_OnJetpackUp = "OnJetpackUp";
	public const string m_OnJetpackDown = "OnJetpackDown";

	/// <summary>
	/// Hashed once so Update avoids a string lookup each frame.
	/// </summary>
	protected int m_AnimatorSpeedXHash = Animator.StringToHash("SpeedX");

	[Header("particles")]
	public ParticleSystem m_JumpParticleSystem;
	public ParticleFx m_DeathParticleFx;
	public ParticleSystem m_JetpackMotorFx;

	[Header("Jetpack motor Sound")]
	public string JetpackLoopSoundName;
	public float JetpackLoopSoundTime;

	public float fMaxAngleChange = 2f;
	public float fMaxAngle = 30f;
	public float fMaxVelocity = 15f;

	private PlayerMesh m_pPlayerMesh;

	/// <summary>
	/// Resolved lazily from the player on first access and cached afterwards.
	/// </summary>
	public PlayerMesh PMesh
	{
		get
		{
			if(m_pPlayerMesh == null)
			{
				m_pPlayerMesh = GameManager.Player.PlayerMesh;
			}
			return m_pPlayerMesh;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	public void OnEnable()
	{
		GameManager.Player.MoveController.OnJump += MoveController_OnJump;
		GameManager.Player.MoveController.OnJumpAgain += MoveController_OnJumpAgain;
		GameManager.Player.MovementMotor.OnGrounded += MovementMotor_OnGrounded;
		JetpackMotor.OnStartGoingUp += JetpackMotor_OnStartGoingUp;
		JetpackMotor.OnStartGoingDown += JetpackMotor_OnStartGoingDown;
		Trampoline.OnTrampolineJump += SpringBehaviour_OnSpringJumpStart;
		SpringBehaviour.OnSpringJumpStart += SpringBehaviour_OnSpringJumpStart;
		PlayAnimation(m_OnStart);
	}

	protected void OnDisable()
	{
		GameManager.Player.MoveController.OnJump -= MoveController_OnJump;
		GameManager.Player.MoveController.OnJumpAgain -= MoveController_OnJumpAgain;
		GameManager.Player.MovementMotor.OnGrounded -= MovementMotor_OnGrounded;
		JetpackMotor.OnStartGoingUp -= JetpackMotor_OnStartGoingUp;
		JetpackMotor.OnStartGoingDown -= JetpackMotor_OnStartGoingDown;
		Trampoline.OnTrampolineJump -= SpringBehaviour_OnSpringJumpStart;
		SpringBehaviour.OnSpringJumpStart -= SpringBehaviour_OnSpringJumpStart;

		m_DeathParticleFx.Play();

		FXManager.StopFxRepeating(JetpackLoopSoundName);
	}
	

	public void Update()
	{
		m_Animator.SetFloat(m_AnimatorSpeedXHash, GameManager.Player.Rigidbody.velocity.x);

		UpdateMeshAngle();
	}

	protected override void RegisterAnimationEvents ()
	{
		base.RegisterAnimationEvents ();

		// Every trigger name passed to PlayAnimation must be listed here, since the base class
		// logs an error and plays nothing for unregistered names.
		AddToHash(m_OnStart, m_OnJump, m_OnJumpAgain, m_OnGrounded, m_OnSpringJump, m_OnJetpackUp, m_OnJetpackDown);
	}

	void UpdateMeshAngle()
	{
		// rotate the platformMesh depending on it's speed (y axis)
		var rot = PMesh.Chosen.CachedTransform.rotation.eulerAngles;
		var velocity = GameManager.Player.Rigidbody.velocity.y;
		// Target tilt scales linearly with vertical speed: with the defaults, 7.5 units/s up gives
		// 7.5 * 30 / 15 = 15 degrees, and it is not capped when speed exceeds fMaxVelocity.
		var finalAngle = velocity * fMaxAngle / fMaxVelocity;
		var currentAngle = rot.z;
		// Euler z comes back in 0..360, so values above 270 are shifted to negatives; 350 becomes
		// -10, which can then be compared with negative targets.
		currentAngle = currentAngle > 270f ? currentAngle - 360f : currentAngle;
		var angleDelta = finalAngle - currentAngle;
		// Limits the change per frame: moving from -10 toward 15, the delta of 25 is clamped to 2,
		// giving -8.
		if(Mathf.Abs(angleDelta) > fMaxAngleChange)
		{
			angleDelta = fMaxAngleChange * (angleDelta > 0 ? 1 : -1);
		}
		rot.z = currentAngle + angleDelta;
		PMesh.Chosen.CachedTransform.rotation = Quaternion.Euler(rot);
	}

	void JetpackMotor_OnStartGoingDown ()
	{
		m_JetpackMotorFx.Stop();

		FXManager.StopFxRepeating(JetpackLoopSoundName);
		PlayAnimation(m_OnJetpackDown);
	}

	void JetpackMotor_OnStartGoingUp ()
	{
		m_JetpackMotorFx.Play();

		FXManager.PlayFXRepeat(JetpackLoopSoundName, 999, JetpackLoopSoundTime);
		PlayAnimation(m_OnJetpackUp);
	}
	
	void MoveController_OnJump ()
	{
		if(enabled)
		{
			m_JumpParticleSystem.Play();
			PlayAnimation(m_OnJump);
		}
	}
	
	void MoveController_OnJumpAgain ()
	{
		m_JumpParticleSystem.Play();
		PlayAnimation(m_OnJumpAgain);
	}

	private void SpringBehaviour_OnSpringJumpStart ()
	{
		PlayAnimation(m_OnSpringJump);
	}

	void MovementMotor_OnGrounded ()
	{
		PlayAnimation(m_OnGrounded);
	}
}
