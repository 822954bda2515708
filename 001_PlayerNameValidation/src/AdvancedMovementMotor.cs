/*
 * Drives a MovementMotor's rigidbody on each physics step: it raycasts for ground, then applies
 * running and jumping accelerations. The run velocity is cached from the motor's direction and
 * speed events, which are subscribed only while the component is enabled. The first jump has a
 * variable height that depends on how long Jump is held, and one double jump may follow it. Both
 * jump states reset whenever the body is grounded.
 */
using UnityEngine;
using System;

public class AdvancedMovementMotor : MonoBehaviour
{
    public MovementMotor motor;
    /// <summary>
    /// min and max each pair a jump height with a hold time; holding Jump for a time between
    /// min.time and max.time picks a height between the two.
    /// </summary>
    public Bound min;
    public Bound max;

    public event Action OnDoubleJump;

    [System.Serializable]
    public class Bound
    {
        public float height;
        public float time;
    }

    #region Constants

    private Vector3 jumpVelocity;
    private Vector3 runVelocity;

    private AdvancedJump firstJump;
    private Jump secondJump;

    #endregion

    #region Properties

    private Range Height
    {
        get { return new Range(min.height, max.height); }
        set
        {
            min.height = value.min;
            max.height = value.max;
            // Takeoff speed v = sqrt(2gh) uses min.height; with gravity -9.81 and min.height 2, v
            // ≈ 6.26 upward.
            jumpVelocity = motor.cachedTransform.up*
                           Mathf.Sqrt(2*min.height*-Physics.gravity.y);
        }
    }

    #endregion

    #region Lifecycle

    private void Awake()
    {
        Height = new Range(min.height, max.height); // Calculate jump velocity.
        firstJump = new AdvancedJump();
        secondJump = new Jump();
    }

    private void OnEnable()
    {
        motor.OnMovementDirectionChanged += OnMovementDirectionChanged;
        motor.OnSpeedChanged += OnSpeedChanged;
    }

    private void OnDisable()
    {
        motor.OnMovementDirectionChanged -= OnMovementDirectionChanged;
        motor.OnSpeedChanged -= OnSpeedChanged;
    }

    private void FixedUpdate()
    {
        CapsuleCollider col = motor.col;
        Vector3 center = col.center;
        // The body counts as grounded when a ray from the collider center hits within half the
        // height plus 0.1, just below the capsule bottom.
        motor.IsGrounded = Physics.Raycast(motor.cachedTransform.position + center, -motor.cachedTransform.up, col.height/ 2+ 0.1f, 2048);

        ApplyRunningForces();
        ApplyJumpingForces();
    }

    #endregion

    #region Subscribing

    private void OnMovementDirectionChanged(Vector3 movementDirection)
    {
        runVelocity = movementDirection.normalized*motor.Speed;
    }

    private void OnSpeedChanged(float speed)
    {
        runVelocity = motor.MovementDirection.normalized*speed;
    }

    #endregion

    private void ApplyRunningForces()
    {
        if (!motor.Move)
        {
            return;
        }

        if (motor.IsGrounded)
        {
            RaycastHit hit;
            Physics.Raycast(motor.cachedTransform.position + motor.col.center, -motor.cachedTransform.up, out hit, motor.col.height);
            // The two cross products turn the movement direction into a direction lying in the
            // ground plane, so running follows slopes.
            Vector3 sideways = Vector3.Cross(hit.normal, motor.MovementDirection);
            Vector3 cross = Vector3.Cross(sideways, hit.normal);
            Vector3 movementVelocity = cross.normalized*runVelocity.magnitude;
            // Gravity minus its component along the normal is the part pulling along the slope;
            // subtracting it keeps the body from sliding downhill.
            Vector3 normalForce = Physics.gravity - Vector3.Dot(hit.normal, Physics.gravity)*hit.normal;
            Vector3 requiredForce = motor.Smooth*(Vector3.ClampMagnitude(movementVelocity - motor.Body.velocity, motor.Speed)) -
                                    normalForce;

            motor.Body.AddForce(requiredForce, ForceMode.Acceleration);
        }
        else
        {
            var requiredForce = motor.Smooth * Vector3.ClampMagnitude(runVelocity - motor.Body.velocity, motor.Speed);
            // In the air only horizontal steering is applied, and vertical motion is left to
            // gravity and jumps.
            requiredForce.y = 0;
            motor.Body.AddForce(requiredForce, ForceMode.Acceleration);
        }
    }

    private void ApplyJumpingForces()
    {
        // This velocity change sets vertical speed exactly to the takeoff speed, whatever that
        // speed is now.
        var jump = new Vector3(0, jumpVelocity.y - motor.Body.velocity.y, 0);

        if (firstJump.canDoIt && motor.Jump && motor.IsGrounded)
        {
            firstJump.initialPosition = motor.cachedTransform.position;
            firstJump.height = max.height;
            firstJump.canDoIt = false;
            firstJump.goUp = true;
            motor.IsGrounded = false;
        }

        if (firstJump.canStillGoUp)
        {
            if (motor.Jump)
            {
                firstJump.elapsedTime += Time.deltaTime;
            }
            else
            {
                // On release the target height is interpolated by hold time: with heights 1 and 3,
                // times 0.1 and 0.5, and release at 0.3, the height is 2.
                firstJump.height = Mathf.Lerp(min.height, max.height, Mathf.InverseLerp(min.time, max.time, firstJump.elapsedTime));
            }

            firstJump.canStillGoUp = motor.Jump;
        }

        // Vertical speed is held at the takeoff speed until the body has risen height -
        // min.height; the ballistic rest adds about min.height, so the peak lands near height.
        firstJump.goUp = firstJump.goUp && ((motor.cachedTransform.position - firstJump.initialPosition).y <= firstJump.height - min.height);

        if (firstJump.goUp)
        {
            motor.Body.AddForce(jump, ForceMode.VelocityChange);
        }

        // Once true, this stays true until reset; it also becomes true when the body is airborne
        // with Jump released, and that is what allows the double jump.
        firstJump.done = firstJump.done ||
            !(firstJump.canDoIt || firstJump.canStillGoUp) || !motor.IsGrounded && !motor.Jump;

        //Double Jump
        if (secondJump.canDoIt && motor.Jump && firstJump.done)
        {
            secondJump.canDoIt = false;
            motor.Body.AddForce(jump, ForceMode.VelocityChange);
            if (OnDoubleJump != null)
            {
                OnDoubleJump();
            }
            secondJump.done = true;
        }

        if (motor.IsGrounded)
        {
            // Landing restores both jumps.
            firstJump = new AdvancedJump();
            secondJump = new Jump();
        }
    }

    public class Jump
    {
        public bool canDoIt;
        public bool done;

        public Jump()
        {
            canDoIt = true;
            done = false;
        }
    }

    [System.Serializable]
    public class AdvancedJump : Jump
    {
        public Vector3 initialPosition;
        public float elapsedTime;
        public float height;
        public bool canStillGoUp;
        public bool goUp;

        public AdvancedJump()
        {
            elapsedTime = 0;
            height = 0;
            canStillGoUp = true;
            goUp = false;
        }
    }
}
