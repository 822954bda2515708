/*
 * A movement mode in which holding a touch pushes the player upward on each physics step. Each
 * push drains a 0..1 battery shown on the HUD, and the climb stops at a height cap above the
 * starting ground position. Enabling records that ground, swaps in the first-jump max height,
 * starts a jump and subscribes to the motor's events; disabling undoes each of these. Update
 * decides each frame whether to push, and FixedUpdate applies the force. Once a jump is lost, no
 * further force is added until the component is enabled again.
 */
using UnityEngine;
using System;

public class LongJumpMotor : SpecialMotor {
	public MoveController m_MoveController;
	public AdvancedJumpMovementMotor m_AdvancedMovementMotor;
	public float m_MaxJumpHeight = 6;
	public float m_JumpForce = 350;
	public float m_GlidingForce = 0.1f;
	public float m_PowerTimeFactor = 1;
	public float m_FirstJumpMaxHeight;
	private float m_fRemainingBatery = 1;
	private bool m_bAddJumpForce;
	private bool m_bDidPlayerHit;
	private bool m_bStartForcing;
	private float m_fLastJumpMaxHeight;
	private Vector3 m_pJumpVelocity;
	private Vector3 m_GroundPosition;
	
	public event Action OnGlideJump;
	
	
	protected override void Awake() {
		base.Awake();
		m_pJumpVelocity = m_pMotor.cachedTransform.up * m_JumpForce;
	}
	
	protected override void OnEnable () {
		base.OnEnable();
		m_GroundPosition = m_pMotor.cachedTransform.position;
		m_fRemainingBatery = 1;
		m_fLastJumpMaxHeight = m_AdvancedMovementMotor.maxHeight;
		m_AdvancedMovementMotor.maxHeight = m_FirstJumpMaxHeight;
		m_pMotor.BlockJump = false;
		m_pMotor.Jump = true;
		m_pMotor.GlideForce = m_GlidingForce;
		m_pMotor.OnJumpClimax += OnJumpClimax;
		m_pMotor.OnGrounded += OnGrounded;
		m_pMotor.OnLoseJump += OnLoseJump;
		m_MoveController.UmlimitedJump = true;
		m_bAddJumpForce = false;
		m_bDidPlayerHit = false;
		m_bStartForcing = false;
	}
	protected override void OnDisable() {
		base.OnDisable();
		// Skipped while no height has been saved, since the field starts at 0.
		if (m_fLastJumpMaxHeight != 0) {
			m_AdvancedMovementMotor.maxHeight = m_fLastJumpMaxHeight;
		}
		m_pMotor.OnJumpClimax -= OnJumpClimax;
		m_pMotor.OnGrounded -= OnGrounded;
		m_pMotor.OnLoseJump -= OnLoseJump;
		m_MoveController.UmlimitedJump = false;
		m_pMotor.Jump = false;
		m_pMotor.BlockJump = false;
	}


	
	protected override void Update() {
		base.Update();
		if (m_bDidPlayerHit) {
			return;
		}
		// Example: ground at y=0 with m_MaxJumpHeight 6 gives a cap at y=6. There the vertical and
		// z velocity are zeroed, keeping only x.
		if (m_pMotor.Body.position.y >= m_GroundPosition.y + m_MaxJumpHeight) {
			m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, 0, 0);
			m_bAddJumpForce = false;
		} else if (InputController.GetInstance().IsTouching() && m_fRemainingBatery > 0) {
			m_bAddJumpForce = true;
			// OnGlideJump fires once per press, on the first frame that force starts, not on every
			// frame.
			if (!m_bStartForcing) {
				if (OnGlideJump != null) {
					OnGlideJump();
				}
			}
			m_bStartForcing = true;
		} else {
			m_bStartForcing = false;
			m_bAddJumpForce = false;
			m_pMotor.Jump = true;
			m_pMotor.Glide = true;
		}
	}
	
	void FixedUpdate() {
		if (m_bAddJumpForce) {
			Jump();
		}
	}
	
	
	void Jump() {
		m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, 0, 0);
		// Inside FixedUpdate, Time.deltaTime returns the fixed step. With a force of 350 and a
		// 0.02 s step, each step adds 7 units of upward velocity after vertical speed is zeroed.
		Vector3 pForce = m_pMotor.cachedTransform.up * m_JumpForce * Time.deltaTime;
		m_pMotor.Body.AddForce(pForce, ForceMode.VelocityChange);
		// With m_PowerTimeFactor 1, a full battery lasts one second of held touch.
		m_fRemainingBatery -= Time.deltaTime * m_PowerTimeFactor;
		UpdatePowerBarHUD(m_fRemainingBatery);
	}

	void OnJumpClimax() {
		m_pMotor.Jump = false;
		m_pMotor.Glide = true;
	}

	void OnGrounded() {
		
	}
	
	void OnLoseJump() {
		UpdatePowerBarHUD(0);
		m_bDidPlayerHit = true;
		m_bAddJumpForce = false;
	}
}
