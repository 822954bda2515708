/*
 * A movement mode in which each tap adds TapSpeed to the motor speed; otherwise speed decays by
 * SlowdownSpeed per second, clamped to MotorVelocity. The speed's position within that range
 * drives the HUD energy bar, and the speed held before enabling is restored on disable.
 */
using UnityEngine;

public class TapToMoveMotor : SpecialMotor {
	public Range MotorVelocity = new Range(1, 15);
	public float TapSpeed = 0.2f;
	public float SlowdownSpeed = 1f;
	private float m_fLastSpeed;
	
	protected override void OnEnable () {
		base.OnEnable();
		m_pMotor.BlockJump = true;
		m_fLastSpeed = m_pMotor.Speed;
	}
	
	
	
	

	
	protected override void Update() {
		base.Update();
		float fNewSpeed = m_pMotor.Speed;
		
		if (IsTouching()) {
			fNewSpeed += TapSpeed;
		} else {
			fNewSpeed -= SlowdownSpeed * Time.deltaTime;
		}
		
		if (fNewSpeed < MotorVelocity.min) {
			fNewSpeed = MotorVelocity.min;
		}
		if (fNewSpeed > MotorVelocity.max) {
			fNewSpeed = MotorVelocity.max;
		}
		m_pMotor.Speed = fNewSpeed;
		// Example: a range of 1..15 and speed 8 give (8-1)/14 = 0.5 on the bar.
		float fValue = (fNewSpeed - MotorVelocity.min)
			/ (MotorVelocity.max - MotorVelocity.min);
		UpdatePowerBarHUD(fValue);
	}
	
	protected override void OnDisable () {
		base.OnDisable();
		m_pMotor.Speed = m_fLastSpeed;
	}
	
	protected override void OnFinishTriggerEnter () {
		if (this.enabled) {
			UpdatePowerBarHUD(0);
		}
		base.OnFinishTriggerEnter();
	}
}
