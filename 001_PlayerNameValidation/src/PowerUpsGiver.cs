/*
 * Helps players who have not found a power-up. It only acts on GameMode.FIRST_GAME, and it only
 * considers the boots once the headphone has been collected. If the player has more recorded
 * distances than the threshold, the power-up is spawned at easyPosition. If the count equals the
 * threshold, the median distance is stored for CanGivePowerUp, and GivePowerUp can later spawn it
 * at a chosen position. Picking up either power-up enables its CameraZoom, aimed at a bone of the
 * player mesh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the powerUps after X games without picking it
/// </summary>
public class PowerUpsGiver : MonoBehaviour {
	private static PowerUpsGiver instance;
	public PlayerMesh playerMesh;
	[System.Serializable]
	public class Config {
		public CameraZoom cameraZoom;
		public string bonePath;
	}
	public Transform easyPosition;
	public Config headphone;
	public int gamesToGiveHeadphone = 3;
	public Config boots;
	public int gamesToGiveBoots = 6;
	Platform.InteractionObject type;
	/// <summary>
	/// A value of -1 means no power-up is waiting; GivePowerUp resets it to that.
	/// </summary>
	float distance = -1f;

	/// <summary>
	/// Finds the instance lazily. If there is none, it logs an error and returns null.
	/// </summary>
	static PowerUpsGiver Instance {
		get {
			if (!instance) {
				instance = (PowerUpsGiver)FindObjectOfType(typeof(PowerUpsGiver));
			}
			if (!instance) {
				Debug.LogError("PowerUpsGiver not loaded");
			}
			return instance;
		}
	}

    void Awake() {
		GameCycle.OnGameInit += OnGameInit;
		GameManager.OnHeadphoneCollected += OnHeadphoneCollected;
		GameManager.OnBootsCollected += OnBootsCollected;
    }

    void OnDestroy() {
		GameCycle.OnGameInit -= OnGameInit;
		GameManager.OnHeadphoneCollected -= OnHeadphoneCollected;
		GameManager.OnBootsCollected -= OnBootsCollected;
    }

	void OnGameInit(GameMode gameMode) {
		if (gameMode != GameMode.FIRST_GAME) {
			return;
		}
        distance = -1f;
        if (!Profile.HeadphoneCollected) {
			// With gamesToGiveHeadphone set to 3, four recorded distances spawn the headphone at
			// once. Exactly three store their median instead.
			if (Profile.LatestDistances.Count > gamesToGiveHeadphone) {
				GivePowerUpOnEasyPosition(Platform.InteractionObject.Headphone);
			}
			else if(Profile.LatestDistances.Count == gamesToGiveHeadphone) {
				type = Platform.InteractionObject.Headphone;
				distance = GetMedian(Profile.LatestDistances);
			}
        	return;
		}
		if (!Profile.BootsCollected) {
			if (Profile.LatestDistances.Count > gamesToGiveBoots) {
				GivePowerUpOnEasyPosition(Platform.InteractionObject.Boots);
			}
			else if(Profile.LatestDistances.Count == gamesToGiveBoots) {
				type = Platform.InteractionObject.Boots;
				distance = GetMedian(Profile.LatestDistances);
			}
		}
	}

	void OnHeadphoneCollected() {
		headphone.cameraZoom.focus = playerMesh.GetBone(headphone.bonePath);
		headphone.cameraZoom.enabled = true;
	}

	void OnBootsCollected() {
		boots.cameraZoom.focus = playerMesh.GetBone(boots.bonePath);
		boots.cameraZoom.enabled = true;
	}

	void GivePowerUpOnEasyPosition(Platform.InteractionObject obj) {
		type = obj;
		GivePowerUp(easyPosition.position);
	}

	/// <summary>
	/// Sorts the list it is given in place, which here is Profile.LatestDistances. For example,
	/// [3,9,5,1] becomes [1,3,5,9], so mPosition is 2 and the median is (5+3)*0.5 = 4. For [4,1,7]
	/// the median is the middle value, 4.
	/// </summary>
	float GetMedian(List<int> values) {
		values.Sort();
		int mPosition = Mathf.FloorToInt(values.Count * 0.5f);
		return (values.Count % 2 == 0) ? ((values[mPosition] + values[mPosition-1]) * 0.5f) : values[mPosition];
	}

	public static bool CanGivePowerUp(out float distance) {
		distance = Instance.distance;
		return (Instance.distance != -1f);
	}

	/// <summary>
	/// Spawns the prefab named by the pending type 15 units above the position, under
	/// GameManager.Storage. It then clears the pending distance, so CanGivePowerUp returns false.
	/// </summary>
	public static void GivePowerUp(Vector3 position) {
		// raise it a little
		position.y += 15f;
		GameObject prefab = PlatformObjectManager.GetPrefab(Instance.type.ToString()).gameObject;
		Spawner.Spawn(
			prefab,
			position,
			prefab.transform.rotation,
			GameManager.Storage
		);
		Instance.distance = -1f;
	}
}
