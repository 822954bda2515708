/*
 * Moves a shader color back and forth between fromColor and toColor, spending lerpTime seconds on
 * each leg. It starts again toward toColor on enable and sets originalColor on disable.
 */
using UnityEngine;

public class PingPongColor : MonoBehaviour {
	public Material material;
	public Color fromColor = Color.white;
	public Color toColor = Color.blue;
	public string colorNameInShader;
	public float lerpTime = 1.0f;
	float initTime;
	public Color originalColor = Color.white;

	bool goingToColor = true;

	void Awake () {
		// An empty property name falls back to "_Color".
		if(colorNameInShader.Equals(string.Empty)){
			colorNameInShader = "_Color";
		}
		if (!material && GetComponent<Renderer>()) {
			material = GetComponent<Renderer>().material;
		}
	}

	void Update () {
		var lerpValue = (Time.time - initTime) / lerpTime;
		var actualColor = (goingToColor)? Color.Lerp (fromColor, toColor, lerpValue): Color.Lerp(toColor, fromColor, lerpValue);
		material.SetColor(colorNameInShader, actualColor);
		// When the fraction reaches 1, the direction flips and the timer restarts. Any overshoot
		// is clamped by Color.Lerp.
		if (lerpValue >= 1.0f) {
			goingToColor = !goingToColor;
			initTime = Time.time;
		}
	}

	void OnEnable(){
		goingToColor = true;
		initTime = Time.time;
	}
	void OnDisable () {
		material.SetColor(colorNameInShader,originalColor);
	}
}
