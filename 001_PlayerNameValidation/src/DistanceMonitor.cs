/*
 * Tracks how far the player has moved along x from a start transform and reports each whole-unit
 * change to GameManager. Game-cycle events switch it on at init and off at game over, and reset
 * replays Start to put the player back at the start. A revive after a platform fall places the
 * player two units above the current platform's start.
 */
using UnityEngine;

public class DistanceMonitor : MonoBehaviour
{
	public Transform initialPosition;

	int distance;
	public int Distance
	{
		get { return distance; }
	}

	protected Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}

			return _cachedTransform;
		}
	}

	void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;
		GameCycle.OnGameOver += OnGameOver;
		GetComponent<Health>().OnRevived += OnRevived;
	}

	void Start()
	{
		distance = 0;
		cachedTransform.position = initialPosition.position;
	}

	void Update()
	{
		int lastDistance = distance;
		// The cast truncates toward zero, so 3.9 units gives 3 and -0.5 gives 0.
		distance = (int) (cachedTransform.position.x - initialPosition.position.x);

		if (lastDistance != distance)
			GameManager.PlayerDistance(distance);
	}

	void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameReset -= OnGameReset;
		GameCycle.OnGameOver -= OnGameOver;
		GetComponent<Health>().OnRevived -= OnRevived;
	}

	private void OnGameInit(GameMode mode)
	{
		enabled = true;
	}

	private void OnGameReset()
	{
		Start();
	}

	private void OnRevived(WayToDeath wayToDeath)
	{
		if (wayToDeath != WayToDeath.PlatformFall)
			return;

		Vector3 wPlatformPosition = GameManager.Player.CurrentPlatform.WorldBegin();
		wPlatformPosition.y += 2f; //this is necessary to give some residual height so when we indicate the prefab to apear,no overlap occurs
		cachedTransform.position = wPlatformPosition;
	}

	private void OnGameOver()
	{
		enabled = false;
	}
}
