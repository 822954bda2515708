/*
 * Base for power-ups whose effect runs only while a shared Charge has energy. Enabling registers a
 * consumer and starts the effect if charge remains; disabling unregisters it and stops the effect.
 * Charge events toggle UsingEffect, whose setter calls the subclass's ActiveEffect and raises
 * OnUsing only on a real change. A player revive re-enables the component.
 */
using UnityEngine;
using System;

public abstract class ChargedPowerUp : PowerUpBehaviour {

	public Charge charge;
	protected bool usingEffect;


	protected override void  Awake()
	{
		base.Awake();
		GameManager.OnPlayerRevived += OnPlayerRevived;
		charge.OnWithCharge += OnWithCharge;
		charge.OnWithoutCharge += OnWithoutCharge;
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		GameManager.OnPlayerRevived -= OnPlayerRevived;
		charge.OnWithCharge -= OnWithCharge;
		charge.OnWithoutCharge -= OnWithoutCharge;
	}

	protected virtual void OnWithCharge () {
		// Refilled charge restarts the effect only on an enabled component.
		if(!this.enabled) {
			return;
		}
		UsingEffect = true;
	}

	protected virtual void OnWithoutCharge () {
		UsingEffect = false;
	}

	protected override void  OnEnable()
	{
		base.OnEnable();

		charge.Consume(true);
		if(charge.CurrentCharge > 0) {
			UsingEffect = true;
		}
	}

	protected override void  OnDisable()
	{
		base.OnDisable();

		charge.Consume(false);
		UsingEffect = false;
	}

	public bool UsingEffect {
		get {
			return usingEffect;
		}
		protected set {
			// The early return stops ActiveEffect running twice for the same state, which matters
			// for subclasses like Boots that change counters.
			if(usingEffect == value) {
				return;
			}
			usingEffect = value;
			ActiveEffect(usingEffect);
			if(OnUsing != null) {
				OnUsing (usingEffect);
			}
		}
	}

	protected  abstract void ActiveEffect (bool active);

	public event System.Action<bool> OnUsing;

	protected virtual void OnPlayerRevived () {
		this.enabled = true;
	}
}
