/*
 * Completes its collectable once the profile's total run reaches interval.max. Progress reports
 * how far along the interval the run is, capped at 1.
 */
using UnityEngine;
using System;

/// <summary>
/// This class handles a collectable progress
/// </summary>
public class RunningMeter : CollectableHandler {

	public Range interval;

	private int distance;
	/*
	Invoke Collectable events
	*/
	void OnEnable(){
		Profile.OnTotalRunUpdated += OnTotalRunUpdated;
	}
	void OnDisable(){
		Profile.OnTotalRunUpdated -= OnTotalRunUpdated;
	}

	void OnTotalRunUpdated(int newDistance){
		distance = newDistance;
		// Completion is checked on every update, not only when the value first crosses the limit.
		if (distance >= interval.max) {
			collectable.OnCompleted();
		}
	}

	public override float Progress {
		get {
			return Mathf.Min(1f, (distance - interval.min) / (interval.max - interval.min));
		}
	}

}
