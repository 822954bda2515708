using UnityEngine;

/// <summary>
/// The runner: the root object with the body (Rigidbody, CapsuleCollider) that gives access to the
/// player's parts, found on it or below it, and tracks the platform under the player.
/// </summary>
public class RunnerPlayer : MonoBehaviour
{
	#region Members
	private Transform m_pTransform;
	private Rigidbody m_pRigidbody;
	private CapsuleCollider m_pCapsCollider;
	private Health m_pHealth;
	private Charge m_pCharge;
	private Motors m_pMotors;
	private MoveController m_pMoveController;
	private MovementMotor m_pMovementMotor;
	private PlayerAnimation m_pPlayerAnimation;
	private PlayerMesh m_pPlayerMesh;
	private PowerUpsController m_pPowerUpsController;
	private PlatformPosition m_pCurrentPlatform;
	#endregion

	#region Parts
	public Transform Transform
	{
		get
		{
			if (m_pTransform == null)
			{
				m_pTransform = transform;
			}
			return m_pTransform;
		}
	}

	public Rigidbody Rigidbody
	{
		get { return Find(ref m_pRigidbody); }
	}

	public CapsuleCollider CapsCollider
	{
		get { return Find(ref m_pCapsCollider); }
	}

	public Health Health
	{
		get { return Find(ref m_pHealth); }
	}

	public Charge Charge
	{
		get { return Find(ref m_pCharge); }
	}

	public Motors Motors
	{
		get { return Find(ref m_pMotors); }
	}

	public MoveController MoveController
	{
		get { return Find(ref m_pMoveController); }
	}

	public MovementMotor MovementMotor
	{
		get { return Find(ref m_pMovementMotor); }
	}

	public PlayerAnimation PlayerAnimation
	{
		get { return Find(ref m_pPlayerAnimation); }
	}

	public PlayerMesh PlayerMesh
	{
		get { return Find(ref m_pPlayerMesh); }
	}

	public PowerUpsController PowerUpsController
	{
		get { return Find(ref m_pPowerUpsController); }
	}

	/// <summary>
	/// Looked up on the player first, then below it (inactive parts included), and kept.
	/// </summary>
	private T Find<T>(ref T pCached) where T : Component
	{
		if (pCached == null)
		{
			pCached = GetComponent<T>();
			if (pCached == null)
			{
				pCached = GetComponentInChildren<T>(true);
			}
		}
		return pCached;
	}
	#endregion

	#region Platform
	/// <summary>
	/// The last platform of the track whose beginning the player has passed: the one under the
	/// player, or, over a gap, the one just left. Before the player reaches the track it is the
	/// first platform; with no track it stays the last one known.
	/// </summary>
	public PlatformPosition CurrentPlatform
	{
		get
		{
			float fX = Transform.position.x;
			PlatformPosition pFound = null;
			PlatformPosition pFirst = null;
			foreach (PlatformPosition pPlatform in PlatformManager.PlatformQueue)
			{
				if (pPlatform == null)
				{
					continue;
				}
				if (pFirst == null)
				{
					pFirst = pPlatform;
				}
				if (BeginX(pPlatform) <= fX)
				{
					pFound = pPlatform;
				}
			}
			if (pFound == null)
			{
				pFound = pFirst;
			}
			if (pFound != null)
			{
				m_pCurrentPlatform = pFound;
			}
			return m_pCurrentPlatform;
		}
	}

	private static float BeginX(PlatformPosition pPlatform)
	{
		return pPlatform.begin != null ? pPlatform.WorldBegin().x : pPlatform.cachedTransform.position.x;
	}
	#endregion

	public void ChangeMotor(Motors.MotorType eMotorType)
	{
		Motors pMotors = Motors;
		if (pMotors != null)
		{
			pMotors.ChangeMotor(eMotorType);
		}
	}
}
