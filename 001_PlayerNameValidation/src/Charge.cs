/*
 * Holds a battery value clamped to 0..maxCharge that drains by delta per second while at least one
 * consumer is registered and consumption is not paused. Every change goes through CurrentCharge,
 * which fires OnWithCharge or OnWithoutCharge when the value crosses zero and reports the fraction
 * to GameManager. BatteryUsed sets a 110-unit level that Update keeps decaying and writing back
 * until the charge rises above it. A game reset re-runs Start to restore the initial charge.
 */
using UnityEngine;
using System;

public class Charge : MonoBehaviour {

	public float initialCharge = 10;
	private float delta = 1;
	public float maxCharge;
	public float currentCharge;

	private int consumerCount = 0;
	private bool consumptionPaused;

	private float batteryItemCharge = 0;

	private void Awake () {
		GameCycle.OnGameReset+=OnGameReset;
	}

	private void OnDestroy () {
		GameCycle.OnGameReset-=OnGameReset;
	}

	private void OnGameReset () {
		Start();
	}

	private void Start () {
		CurrentCharge = initialCharge;
		this.batteryItemCharge = 0;
		this.consumptionPaused = false;
	}

	public float CurrentCharge {
		get {
			return currentCharge;
		}
		set {
			if(this.currentCharge == value) {
				return;
			}

			var prevCharge = this.currentCharge;
			// Example: with maxCharge 100, a value of 130 stores 100. Rising from 0 raises
			// OnWithCharge, and falling to 0 raises OnWithoutCharge.
			this.currentCharge = Mathf.Clamp(value, 0, this.maxCharge);

			if(prevCharge == 0 && this.currentCharge > 0) {
				if(OnWithCharge != null) {
					OnWithCharge ();
				}
			} else if(prevCharge > 0 && this.currentCharge == 0) {
				if(OnWithoutCharge != null) {
					OnWithoutCharge ();
				}
			}

			GameManager.BatteryUpdated(this.currentCharge/this.maxCharge);
		}
	}

	public bool ConsumptionPaused {
		get {
			return consumptionPaused;
		}
		set {
			consumptionPaused = value;
		}
	}

	public float MaxCharge {
		get {
			return maxCharge;
		}
	}

	// Update is called once per frame
	void Update () {
		if(!this.consumptionPaused && CurrentCharge > 0 && this.consumerCount > 0) {
			this.CurrentCharge -= Time.deltaTime * delta;
		}

		if(this.batteryItemCharge > 0) {
			if(this.CurrentCharge > this.batteryItemCharge) {
				// The charge has risen past the decaying battery level, for example through
				// OnCharge, so the battery override ends.
				this.batteryItemCharge = 0;
			} else {
				this.batteryItemCharge -= Time.deltaTime * delta;
				this.CurrentCharge = this.batteryItemCharge;
			}
		}
	}

	public void OnCharge(float amount) {
		if(amount == 0) {
			return;
		}

		this.CurrentCharge += amount;
	}

	public void Consume(bool consume) {
		// The counter has no floor, so each Consume(false) must pair with an earlier
		// Consume(true); ChargedPowerUp pairs them in OnEnable and OnDisable.
		this.consumerCount = consume ? consumerCount + 1 : consumerCount - 1;
	}

	public void BatteryUsed() {
		this.batteryItemCharge = 110;
		this.CurrentCharge = this.batteryItemCharge;
	}

	public event System.Action OnWithCharge;
	public event System.Action OnWithoutCharge;
}
