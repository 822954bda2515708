/*
 * Ties the component's enabled flag to the power-up's OnEnabled and OnDisabled events, so
 * subclasses react through their own OnEnable and OnDisable.
 */
using UnityEngine;

public abstract class PowerUpFX : MonoBehaviour
{
	public PowerUpBehaviour powerUp;

	protected virtual void Awake()
	{
		powerUp.OnEnabled += EnableMe;
		powerUp.OnDisabled += DisableMe;
	}

	protected virtual void OnDestroy()
	{
		powerUp.OnEnabled -= EnableMe;
		powerUp.OnDisabled -= DisableMe;
	}

	protected void EnableMe()
	{
		enabled = true;
	}

	protected void DisableMe()
	{
		enabled = false;
	}
}
