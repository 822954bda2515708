/*
 * Moves a MovementMotor's rigidbody on each physics step. It updates grounding with two downward
 * rays, then steers toward the cached run velocity, along the ground plane when grounded and
 * horizontally in the air. The run velocity is rebuilt from the motor's direction and speed events
 * while enabled. The static Dash start and finish events pause all of this while a dash runs.
 */
using UnityEngine;

public class FreeMovementMotor : MonoBehaviour
{
    public MovementMotor motor;
    public Rigidbody Body
    {
        set { m_Body = value; }
        // Falls back to motor.Body lazily and caches it on the first read.
        get { if (m_Body == null) m_Body = motor.Body; return m_Body; }
    }

    private Vector3 runVelocity;
    private Rigidbody m_Body;

    bool m_bIsDashRunning;
    
    public void Awake()
    {
        Dash.OnStart += Dash_OnStart;
        Dash.OnFinish += Dash_OnFinish;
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
        if (m_bIsDashRunning)
            return;

        float rayCastHeight;
        float colliderHeight = motor.col.height / 2;

        // A longer ray while grounded keeps the body grounded across small dips; an airborne body
        // must come within 0.01 of the capsule bottom to land.
        if (motor.IsGrounded)
            rayCastHeight = colliderHeight + 0.2f;
        else
            rayCastHeight = colliderHeight + 0.01f;

        CapsuleCollider col = motor.col;
        Vector3 centerColCenter = col.center;
        Vector3 leftColCenter = col.center;
        // The second ray starts one radius to the -x side of the center, so an edge under that
        // side still counts as ground.
        leftColCenter.x -= col.radius;

        // During a jump inside floating, grounding keeps its last value.
        if (!motor.IsJumpingInsideInFloating)
        {
            motor.IsGrounded = Physics.Raycast(motor.cachedTransform.position + centerColCenter, -motor.cachedTransform.up, rayCastHeight, 2048) ||
                Physics.Raycast(motor.cachedTransform.position + leftColCenter, -motor.cachedTransform.up, rayCastHeight, 2048);
        }

        if (!motor.Move)
        {
            return;
        }

        Vector3 currentVelocity = motor.Body.velocity;
        if (motor.IsGrounded)
        {
            RaycastHit hit;
            // The ground normal comes from the center ray, or from the side ray if the center ray
            // misses.
            if(!Physics.Raycast( motor.cachedTransform.position + centerColCenter, 
                -motor.cachedTransform.up, out hit, motor.col.height, 2048))
            {
                Physics.Raycast(motor.cachedTransform.position + leftColCenter, -motor.cachedTransform.up, out hit, motor.col.height, 2048);
            }

            Vector3 sideways = Vector3.Cross(hit.normal, motor.MovementDirection);
            Vector3 cross = Vector3.Cross(sideways, hit.normal);
            Vector3 movementVelocity = cross.normalized * runVelocity.magnitude;
            // Subtracting the along-slope part of gravity keeps the body from sliding down slopes.
            Vector3 normalForce = Physics.gravity - Vector3.Dot(hit.normal, Physics.gravity) * hit.normal;
            Vector3 requiredForce = motor.Smooth * (Vector3.ClampMagnitude(movementVelocity - currentVelocity, motor.Speed)) -
                                    normalForce;

            motor.Body.AddForce(requiredForce, ForceMode.Acceleration);
        }
        else
        {
            var requiredForce = motor.Smooth * Vector3.ClampMagnitude(runVelocity - currentVelocity, motor.Speed);
            requiredForce.y = 0;
            motor.Body.AddForce(requiredForce, ForceMode.Acceleration);
        }


        // T and Y clear vertical and z velocity, then apply a fixed impulse: toward +x and up for
        // T, straight up for Y.
        if (Input.GetKeyDown(KeyCode.T))
        {
            motor.Body.velocity = new Vector3(motor.Body.velocity.x, 0, 0);
            motor.Body.AddForce(new Vector3(30.0f, 28, 0.0f), ForceMode.Impulse);
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            motor.Body.velocity = new Vector3(motor.Body.velocity.x, 0, 0);
            motor.Body.AddForce(new Vector3(0.0f, 28, 0.0f), ForceMode.Impulse);
        }
    }

    private void OnMovementDirectionChanged(Vector3 movementDirection)
    {
        runVelocity = movementDirection.normalized*motor.Speed;
    }

    private void OnSpeedChanged(float speed)
    {
        runVelocity = motor.MovementDirection.normalized*speed;
    }

    private void Dash_OnFinish()
    {
        m_bIsDashRunning = false;
    }

    private void Dash_OnStart()
    {
        m_bIsDashRunning = true;
    }
}
