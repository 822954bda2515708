/*
 * Performs one jump each time the component is enabled, then disables itself; a jump that leaves
 * it airborne marks it done and blocks more jumps until the motor reports grounding.
 */
using UnityEngine;

public class BasicJumpMovementMotor : JumpMovementMotor
{
    public MovementMotor motor;

    public float height;

    [HideInInspector]
    public Vector3 jumpVelocity;

    private void Awake()
    {
        jumpVelocity = motor.cachedTransform.up*Mathf.Sqrt(2*height*-Physics.gravity.y);

        motor.OnGrounded += OnGrounded;
    }

    private void OnDestroy()
    {
        motor.OnGrounded -= OnGrounded;
    }

    private void OnEnable()
    {
        if (done)
        {
            enabled = false;
            return;
        }

        // Sets vertical speed to the takeoff speed regardless of how fast the body is falling.
        var jump = new Vector3(0, jumpVelocity.y - motor.Body.velocity.y, 0);
        motor.Body.AddForce(jump, ForceMode.VelocityChange);

        enabled = false;
    }

    private void OnDisable()
    {
        done = !motor.IsGrounded;
    }

    private void OnGrounded()
    {
        done = false;
    }
}
