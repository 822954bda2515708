// The Host's wiring of the run's player: in the run's scene the distance judge measures the run and
// tells the game the distance. The player's DistanceMonitor (the older build's measure; it puts the
// runner at the start on a reset and back on the track after a fall) switches itself on when a run
// starts; this switch, added after it, turns it off again, so its metres do not overwrite the judges'
// (the dash floor's countdown in the HUD, the distance banked around a special floor).
using UnityEngine;

public class DistanceMonitorSwitch : MonoBehaviour
{
	private void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
	}

	private void OnGameInit(GameMode eMode)
	{
		GetComponent<DistanceMonitor>().enabled = false;
	}
}
