/*
 * Completes its collectable once the distance from GameManager reaches goalDistance. Within
 * notifyDistance of the goal, it reports the metres still remaining.
 */
using UnityEngine;

/// <summary>
/// This class handles a collectable progress
/// </summary>
public class DistanceGoal : CollectableHandler {

	public int goalDistance;

	public int notifyDistance;

	private int distance;

	/*
	Invoke Collectable events
	*/
	void OnEnable(){
		GameManager.OnDistanceUpdated += OnDistanceUpdated;
	}
	void OnDisable(){
		GameManager.OnDistanceUpdated -= OnDistanceUpdated;
	}

	void OnDistanceUpdated(int d){
		distance = d;
		if (goalDistance <= distance){
			collectable.OnCompleted();
		} else if (Remaining() <= notifyDistance) {
			collectable.OnAlmostCompleted(Remaining());
		}
	}

	int Remaining () {
		return goalDistance - distance;
	}
}
