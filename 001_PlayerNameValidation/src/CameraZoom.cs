/*
 * Runs a timed camera move for a collected power-up. While enabled, it sets Time.timeScale to
 * timeScale, which defaults to 0, and switches GameplayCamera off. It then moves the camera to
 * focus plus offset, holds it there, and brings it back to the same offset from the player it had
 * when enabled. When the time is up it disables itself, and OnDisable restores the old time scale
 * and the gameplay camera.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {
	public Camera cameraUsed;
	public Transform focus;
	public float timeToZoomIn = 2f;
	public float timeInZoom = 2f;
	public float timeToZoomOut = 2f;
	public Vector3 offset = Vector3.zero;
	public float timeScale = 0f;
	float startTime;
	float previousTimeScale;
	Vector3 startPosition;
	Vector3 startOffset;
	bool zoomOnPlayer;
	float currentTime;
	Transform cameraTransform;
	Transform playerTransform;
	
	void Awake(){
		cameraTransform = cameraUsed.transform;
	}

	void OnEnable(){		
		playerTransform = GameManager.Player.transform;

		previousTimeScale = Time.timeScale;
		Time.timeScale = timeScale;
		// Stored relative to the player, so the camera returns to wherever the player is now, not
		// to its old world position.
		startOffset = cameraTransform.position - playerTransform.position;
		GameplayCamera.Instance.enabled = false;
		startTime = Time.realtimeSinceStartup;
		startPosition = cameraTransform.position;
		currentTime = 0f;
		zoomOnPlayer = true;
	}

	void OnDisable(){
		Time.timeScale = previousTimeScale;
		if (GameplayCamera.Instance) {
			GameplayCamera.Instance.enabled = true;
		}
		if (cameraTransform) {
			cameraTransform.position = playerTransform.position + startOffset;
		}
	}

	void LateUpdate () {
		// currentTime only decides when each phase ends. The lerp fraction comes from the time
		// since startTime, and Vector3.Lerp clamps it to 1, so the camera stays on its target
		// after the phase length.
		currentTime += InvokeHelper.DeltaTime;

		Vector3 position;
		if (zoomOnPlayer) {
			position = Vector3.Lerp(
				startPosition, 
				focus.position + offset, 
				(InvokeHelper.TotalTime - startTime) / timeToZoomIn
			);
			// With the defaults of 2, 2 and 2 seconds, the move back starts after 4 seconds,
			// beginning from the camera's current position.
			if (currentTime > timeToZoomIn + timeInZoom) {
				zoomOnPlayer = false;
				startPosition = cameraTransform.position;
				startTime = Time.realtimeSinceStartup;
			}
		}
		else {
			position = Vector3.Lerp(
				startPosition,
				playerTransform.position + startOffset,
				(InvokeHelper.TotalTime - startTime) / timeToZoomOut
			);
		}
		cameraTransform.position = position;
		
		// With the defaults this happens after 6 seconds, and disabling the component runs
		// OnDisable.
		if (currentTime > timeToZoomIn + timeToZoomOut + timeInZoom) {
			enabled = false;
		}
	}
}
