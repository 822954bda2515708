using UnityEngine;
using System;
using System.Collections.Generic;
using Solmevio.Trigger;

/// <summary>
/// Something placed on a platform from the pools: a coin, a gem, a power-up, a pickup or an
/// obstacle, as m_Type says. The player's touch acts by that kind: currency is scored, power-ups
/// and pickups are collected, obstacles hit the player or, if the player is invincible or touches
/// them with something else (the boots), break. Coins fly to the player while the magnet is on, and
/// an obstacle the player gets past untouched counts as evaded.
/// </summary>
public class PlatformInteractionObject : MonoBehaviour
{
	#region Members
	public Platform.InteractionObject m_Type = Platform.InteractionObject.SoftCurrency;
	/// <summary>The power-up given by a PowerupByBalance pickup; the others give their namesake.</summary>
	public PowerUpName m_PowerUp = PowerUpName.None;
	/// <summary>Currency a coin or gem gives.</summary>
	public int m_Value = 1;
	/// <summary>Soft currency given when the last coin of a combo is taken with all the others.</summary>
	public int m_ComboBonus;
	public float m_MagnetRadius = 6f;
	public float m_MagnetSpeed = 20f;

	private PlatformPosition m_pCurrentPlatform;
	private List<PlatformInteractionObject> m_lCombo;
	private bool m_bTouched;
	private bool m_bPassed;
	private GameObject m_pCachedGameObject;
	private Transform m_pCachedTransform;
	#endregion

	#region Properties
	public PlatformPosition CurrentPlatform
	{
		get { return m_pCurrentPlatform; }
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (m_pCachedGameObject == null)
			{
				m_pCachedGameObject = gameObject;
			}
			return m_pCachedGameObject;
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
	#endregion

	#region Creation
	/// <summary>
	/// A pooled object comes back untouched.
	/// </summary>
	private void OnEnable()
	{
		m_bTouched = false;
		m_bPassed = false;
	}

	/// <summary>
	/// Binds a spawned object to its platform (the pickup data placed it; iAnimationIndex orders the
	/// coins along the platform, -1 for power-ups and friends).
	/// </summary>
	public virtual void OnCreate(PlatformPosition pPlatform, PickupData pData, List<PlatformInteractionObject> lSiblings, int iAnimationIndex)
	{
		m_pCurrentPlatform = pPlatform;
		m_lCombo = null;
	}

	public bool IsCoin()
	{
		return m_Type == Platform.InteractionObject.SoftCurrency || m_Type == Platform.InteractionObject.BonusSoftCurrency;
	}

	public bool IsObstacle()
	{
		return m_Type <= Platform.InteractionObject.SmallRooftop
			|| m_Type >= Platform.InteractionObject.Hurdles && m_Type <= Platform.InteractionObject.RandomAirGroundObstacle;
	}

	/// <summary>
	/// Makes this coin the holder of a combo over the coins in lObjects.
	/// </summary>
	public void SetCombo(List<PlatformInteractionObject> lObjects)
	{
		m_lCombo = lObjects.FindAll(pObject => pObject != null && pObject.IsCoin());
	}
	#endregion

	#region Touch
	private void OnTriggerEnter(Collider pOther)
	{
		Touch(pOther);
	}

	private void OnCollisionEnter(Collision pCollision)
	{
		Touch(pCollision.collider);
	}

	private void Touch(Collider pOther)
	{
		if (m_bTouched || pOther == null)
		{
			return;
		}
		RunnerPlayer pPlayer = pOther.GetComponentInParent<RunnerPlayer>();
		if (pPlayer == null)
		{
			return;
		}

		if (IsObstacle())
		{
			TouchObstacle(pPlayer, pOther);
			return;
		}

		switch (m_Type)
		{
			case Platform.InteractionObject.SoftCurrency:
			case Platform.InteractionObject.BonusSoftCurrency:
				CollectCoin(pPlayer);
				break;
			case Platform.InteractionObject.HardCurrency:
				Collected();
				GameManager.AddHardToScore(m_Value);
				break;
			case Platform.InteractionObject.Battery:
				Collected();
				if (pPlayer.Charge != null)
				{
					pPlayer.Charge.BatteryUsed();
				}
				GameManager.BatteryCollected();
				break;
			case Platform.InteractionObject.Headphone:
				Collected();
				GameManager.HeadphoneCollected();
				break;
			case Platform.InteractionObject.Boots:
				Collected();
				GameManager.BootsCollected();
				break;
			case Platform.InteractionObject.SpecialBox:
				Collected();
				GameManager.SpecialBoxCollected();
				break;
			case Platform.InteractionObject.PowerupByBalance:
				CollectPowerUp(pPlayer, m_PowerUp);
				break;
			case Platform.InteractionObject.Invulnerability:
				CollectPowerUp(pPlayer, PowerUpName.Invulnerability);
				break;
			case Platform.InteractionObject.DoubleCoins:
				CollectPowerUp(pPlayer, PowerUpName.DoubleCoins);
				break;
			case Platform.InteractionObject.Magnetic:
				CollectPowerUp(pPlayer, PowerUpName.Magnetic);
				break;
		}
	}

	private void CollectCoin(RunnerPlayer pPlayer)
	{
		Collected();
		float fMultiplier = 1f;
		PowerUpBehaviour pDouble = GetPowerUp(pPlayer, PowerUpName.DoubleCoins);
		if (pDouble != null && pDouble.IsEnabled)
		{
			fMultiplier = Mathf.Max(1f, pDouble.PowerupValue);
		}
		GameManager.AddSoftToScore(Mathf.RoundToInt(m_Value * fMultiplier));

		if (m_lCombo != null && m_lCombo.TrueForAll(pCoin => pCoin == this || pCoin.m_bTouched))
		{
			GameManager.AddSoftToScore(m_ComboBonus);
		}
		m_lCombo = null;
	}

	private void CollectPowerUp(RunnerPlayer pPlayer, PowerUpName eName)
	{
		Collected();
		if (pPlayer.PowerUpsController != null && eName != PowerUpName.None)
		{
			pPlayer.PowerUpsController.OnPowerupCollected(eName);
		}
	}

	private void TouchObstacle(RunnerPlayer pPlayer, Collider pOther)
	{
		m_bTouched = true;
		bool bInvincible = IsInvincible(pPlayer);
		if (pOther == pPlayer.CapsCollider && !bInvincible)
		{
			if (pPlayer.Health != null)
			{
				pPlayer.Health.OnHit();
			}
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnHitObstacle, m_Type);
			return;
		}

		// Broken by the invincible player or by what the player wears (the boots' collider).
		GameManager.ObstacleBroken(pOther.tag);
		if (bInvincible)
		{
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDestroyObstacleWhileInvincible, m_Type);
		}
		SendMessage("OnObstacleBroken", SendMessageOptions.DontRequireReceiver);
		PlatformObjectManager.Despawn(this);
	}

	private void Collected()
	{
		m_bTouched = true;
		PlatformObjectManager.Despawn(this);
	}

	private static bool IsInvincible(RunnerPlayer pPlayer)
	{
		PowerUpBehaviour pInvulnerability = GetPowerUp(pPlayer, PowerUpName.Invulnerability);
		return (pPlayer.Health != null && pPlayer.Health.Invincible) || (pInvulnerability != null && pInvulnerability.IsEnabled);
	}

	private static PowerUpBehaviour GetPowerUp(RunnerPlayer pPlayer, PowerUpName eName)
	{
		return pPlayer.PowerUpsController != null ? pPlayer.PowerUpsController.GetPowerup(eName) : null;
	}
	#endregion

	#region Update
	/// <summary>
	/// Coins within the magnet's radius (its value, or m_MagnetRadius) fly to the player.
	/// </summary>
	protected virtual void Update()
	{
		if (m_bTouched)
		{
			return;
		}
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
		{
			return;
		}
		Vector3 vPlayer = pPlayer.Transform.position;
		Vector3 vPosition = cachedTransform.position;

		if (IsCoin())
		{
			PowerUpBehaviour pMagnet = GetPowerUp(pPlayer, PowerUpName.Magnetic);
			if (pMagnet != null && pMagnet.IsEnabled)
			{
				float fRadius = pMagnet.PowerupValue > 0f ? pMagnet.PowerupValue : m_MagnetRadius;
				Vector3 vToPlayer = vPlayer - vPosition;
				float fDistance = vToPlayer.magnitude;
				if (fDistance <= fRadius && fDistance > 0f)
				{
					cachedTransform.position = vPosition + vToPlayer * Mathf.Min(1f, m_MagnetSpeed * Time.deltaTime / fDistance);
				}
			}
		}
		else if (!m_bPassed && vPlayer.x > vPosition.x + 1f && IsObstacle())
		{
			m_bPassed = true;
			GameManager.ObstacleEvaded();
		}
	}
	#endregion
}
