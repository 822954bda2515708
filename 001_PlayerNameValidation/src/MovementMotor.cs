using UnityEngine;
using System;

/// <summary>
/// The player's body and its movement state: run speed and direction, the jump and glide flags and
/// the grounded state that the driving motors (FreeMovementMotor, AdvancedMovementMotor, the jump
/// motors, the special motors) read and set. It raises the landing, falling, climax and glide
/// events and applies the glide itself.
/// </summary>
public class MovementMotor : MonoBehaviour
{
	#region Members
	/// <summary>Multiplier of the velocity correction the drivers apply each physics step.</summary>
	public float Smooth = 10f;
	/// <summary>While false the drivers apply no running force.</summary>
	public bool Move = true;

	[SerializeField]
	private float m_Speed = 10f;
	[SerializeField]
	private Vector3 m_MovementDirection = Vector3.right;

	/// <summary>
	/// A jump counts as "inside floating" until the body has risen this far from where it took off:
	/// past the ground probe's reach, so the probe cannot report the ground it just left.
	/// </summary>
	private const float FLOATING_CLEAR_HEIGHT = 0.25f;

	private Rigidbody m_pBody;
	private CapsuleCollider m_pCol;
	private Health m_pHealth;
	private Transform m_pCachedTransform;

	private bool m_bGrounded;
	private bool m_bJump;
	private bool m_bBlockJump;
	private bool m_bGlide;
	private bool m_bGliding;
	private float m_fGlideForce = 1f;
	private bool m_bRising;
	private bool m_bJumpingInsideFloating;
	private float m_fJumpStartY;
	// Physics steps since the jump started: the launch velocity is applied by the physics step
	// that follows the launch, so the vertical speed is read only from the second step on.
	private int m_iJumpSteps;
	#endregion

	#region Events
	public event Action OnGrounded;
	public event Action OnFalling;
	public event Action OnJumping;
	public event Action OnJumpClimax;
	public event Action OnLoseJump;
	public event Action<bool> OnGlidingStateChanged;
	public event Action<float> OnSpeedChanged;
	public event Action<Vector3> OnMovementDirectionChanged;
	#endregion

	#region Properties
	public Rigidbody Body
	{
		get
		{
			if (m_pBody == null)
			{
				m_pBody = GetComponent<Rigidbody>();
			}
			return m_pBody;
		}
	}

	public CapsuleCollider col
	{
		get
		{
			if (m_pCol == null)
			{
				m_pCol = GetComponent<CapsuleCollider>();
			}
			return m_pCol;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (m_pCachedTransform == null)
			{
				m_pCachedTransform = transform;
			}
			return m_pCachedTransform;
		}
	}

	public float Speed
	{
		get { return m_Speed; }
		set
		{
			if (m_Speed == value)
			{
				return;
			}
			m_Speed = value;
			if (OnSpeedChanged != null)
			{
				OnSpeedChanged(m_Speed);
			}
		}
	}

	public Vector3 MovementDirection
	{
		get { return m_MovementDirection; }
		set
		{
			if (m_MovementDirection == value)
			{
				return;
			}
			m_MovementDirection = value;
			if (OnMovementDirectionChanged != null)
			{
				OnMovementDirectionChanged(m_MovementDirection);
			}
		}
	}

	/// <summary>
	/// The jump button is held. Setting it is refused while jumps are blocked; the move controller
	/// starts a jump when it turns true on the ground.
	/// </summary>
	public bool Jump
	{
		get { return m_bJump; }
		set { m_bJump = value && !m_bBlockJump; }
	}

	/// <summary>
	/// Blocking also releases a held jump.
	/// </summary>
	public bool BlockJump
	{
		get { return m_bBlockJump; }
		set
		{
			m_bBlockJump = value;
			if (value)
			{
				m_bJump = false;
			}
		}
	}

	/// <summary>
	/// While set, a falling body glides: it feels only GlideForce times the gravity. Landing clears
	/// it.
	/// </summary>
	public bool Glide
	{
		get { return m_bGlide; }
		set { m_bGlide = value; }
	}

	public float GlideForce
	{
		get { return m_fGlideForce; }
		set { m_fGlideForce = value; }
	}

	public bool IsJumpingInsideInFloating
	{
		get { return m_bJumpingInsideFloating; }
	}

	/// <summary>
	/// Set by the driving motor from its ground probe. Landing raises OnGrounded; leaving the
	/// ground without a jump raises OnFalling.
	/// </summary>
	public bool IsGrounded
	{
		get { return m_bGrounded; }
		set
		{
			if (m_bGrounded == value)
			{
				return;
			}
			m_bGrounded = value;
			if (value)
			{
				m_bRising = false;
				m_bJumpingInsideFloating = false;
				m_bGlide = false;
				SetGliding(false);
				if (OnGrounded != null)
				{
					OnGrounded();
				}
				GameManager.PlayerGrounded();
			}
			else if (!m_bRising)
			{
				// Leaving the ground with the jump held is a jump (a driver with its own jumps
				// clears the flag itself); otherwise the body walked off an edge.
				if (m_bJump)
				{
					BeginRise();
					if (OnJumping != null)
					{
						OnJumping();
					}
				}
				else if (OnFalling != null)
				{
					OnFalling();
				}
			}
		}
	}
	#endregion

	#region Lifecycle
	private void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;
		GameManager.OnPlayerHit += LoseJump;
		GameManager.OnPlayerDeath += OnPlayerDeath;
		m_pHealth = GetComponent<Health>();
		m_pHealth.OnDeath += OnDeath;
		m_pHealth.OnRevived += OnRevived;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameReset -= OnGameReset;
		GameManager.OnPlayerHit -= LoseJump;
		GameManager.OnPlayerDeath -= OnPlayerDeath;
		m_pHealth.OnDeath -= OnDeath;
		m_pHealth.OnRevived -= OnRevived;
	}

	/// <summary>
	/// The drivers learn speed and direction only from the change events, so both are announced
	/// once everything has subscribed, and again at each game start.
	/// </summary>
	private void Start()
	{
		AnnounceMovement();
	}

	private void FixedUpdate()
	{
		Rigidbody pBody = Body;
		if (pBody == null || m_bGrounded)
		{
			return;
		}
		Vector3 vVelocity = pBody.velocity;
		bool bLaunched = ++m_iJumpSteps > 1;

		// Inside a one-way platform (PlatformIgnoreCollision puts the body on layer 23 there) the probe
		// would find the platform being passed: the body floats through it.
		if (gameObject.layer == 23)
		{
			m_bJumpingInsideFloating = true;
		}
		else if (m_bJumpingInsideFloating && (cachedTransform.position.y - m_fJumpStartY > FLOATING_CLEAR_HEIGHT || bLaunched && vVelocity.y <= 0f))
		{
			m_bJumpingInsideFloating = false;
		}

		if (m_bRising && bLaunched && vVelocity.y <= 0f)
		{
			m_bRising = false;
			if (OnJumpClimax != null)
			{
				OnJumpClimax();
			}
		}

		bool bGliding = m_bGlide && vVelocity.y < 0f && !pBody.isKinematic;
		SetGliding(bGliding);
		if (bGliding && pBody.useGravity)
		{
			pBody.AddForce(-Physics.gravity * (1f - m_fGlideForce), ForceMode.Acceleration);
		}
	}
	#endregion

	#region Jumps
	/// <summary>
	/// Called by whatever launches the body upward (a jump motor, a spring, a trampoline): the body
	/// leaves the ground as a jump, not a fall, and the ground probe is ignored until it has risen
	/// clear of the ground.
	/// </summary>
	public void StartJump()
	{
		BeginRise();
		IsGrounded = false;
		if (OnJumping != null)
		{
			OnJumping();
		}
	}

	private void BeginRise()
	{
		m_bRising = true;
		m_bJumpingInsideFloating = true;
		m_fJumpStartY = cachedTransform.position.y;
		m_iJumpSteps = 0;
	}

	private void SetGliding(bool bGliding)
	{
		if (m_bGliding == bGliding)
		{
			return;
		}
		m_bGliding = bGliding;
		if (OnGlidingStateChanged != null)
		{
			OnGlidingStateChanged(bGliding);
		}
	}

	private void LoseJump()
	{
		if (OnLoseJump != null)
		{
			OnLoseJump();
		}
	}

	private void OnPlayerDeath(int iDistance)
	{
		LoseJump();
	}

	/// <summary>
	/// A dead runner stands still, neither running nor jumping, until it is revived or a run starts.
	/// </summary>
	private void OnDeath(WayToDeath eWayToDeath)
	{
		m_bJump = false;
		m_bGlide = false;
		SetGliding(false);
		Body.velocity = Vector3.zero;
		Body.isKinematic = true;
	}

	private void OnRevived(WayToDeath eWayToDeath)
	{
		Body.isKinematic = false;
	}
	#endregion

	#region Game cycle
	private void AnnounceMovement()
	{
		if (OnMovementDirectionChanged != null)
		{
			OnMovementDirectionChanged(m_MovementDirection);
		}
		if (OnSpeedChanged != null)
		{
			OnSpeedChanged(m_Speed);
		}
	}

	private void OnGameInit(GameMode eMode)
	{
		AnnounceMovement();
	}

	private void OnGameReset()
	{
		m_bJump = false;
		m_bGlide = false;
		m_bRising = false;
		m_bJumpingInsideFloating = false;
		SetGliding(false);
		Body.isKinematic = false;
	}
	#endregion
}
