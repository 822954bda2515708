/*
 * Drives a variable-height jump. Upward speed is pinned to a launch value while the rise stays
 * below a target, and holding the jump input longer raises that target from minHeight toward
 * maxHeight. Disabling in mid-air sets `done`, which blocks reuse until the motor reports landing.
 */
using UnityEngine;

public class AdvancedJumpMovementMotor : JumpMovementMotor
{
	public MovementMotor motor;

	public float minHeight;
	public float minInputTime;

	public float maxHeight;
	public float maxInputTime;

	Vector3 jumpVelocity;
	Vector3 initialPosition;

	float height;
	float elapsedTime;

	bool continueGoingUp;

	bool goUp;

	void Awake()
	{
		// v = sqrt(2gh);
		jumpVelocity = motor.cachedTransform.up * Mathf.Sqrt(2f * minHeight * -Physics.gravity.y);

		motor.OnGrounded += OnGrounded;
	}

	void OnDestory()
	{
		motor.OnGrounded -= OnGrounded;
	}

	void OnEnable()
	{
		if (done)
		{
			enabled = false;
			return;
		}

		initialPosition = motor.cachedTransform.position;

		height = maxHeight;
		elapsedTime = 0f;

		continueGoingUp = true;

		goUp = true;
	}

	void FixedUpdate()
	{
		if (continueGoingUp)
		{
			if (motor.Jump) elapsedTime += Time.deltaTime;
			else height = Mathf.Lerp(minHeight, maxHeight, Mathf.InverseLerp(minInputTime, maxInputTime, elapsedTime));

			continueGoingUp = motor.Jump;
		}

		// Pinning stops at height - minHeight because the launch speed then coasts about minHeight
		// higher. With height 5 and minHeight 2, the body is pushed 3 units and coasts the last 2.
		goUp &= (motor.cachedTransform.position - initialPosition).y <= height - minHeight;
		if (goUp)
		{
			Vector3 velocity = new Vector3(0f, jumpVelocity.y - motor.Body.velocity.y, 0f);
			motor.Body.AddForce(velocity, ForceMode.VelocityChange);
		}

		if (!goUp) enabled = false;
	}

	void OnDisable()
	{
		done = !motor.IsGrounded;
	}

	void OnGrounded()
	{
		done = false;
	}
}
