/*
 * Adds to the base enable/disable wiring a subscription to the charged power-up's OnUsing event,
 * which subclasses handle by overriding OnUsing.
 */
using UnityEngine;

public abstract class ChargedPowerUpFX : PowerUpFX
{
	protected override void Awake()
	{
		base.Awake();
		(powerUp as ChargedPowerUp).OnUsing += OnUsing;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		(powerUp as ChargedPowerUp).OnUsing -= OnUsing;
	}

	protected virtual void OnUsing(bool active) { }
}
