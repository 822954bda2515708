/*
 * Scrolls the material's main texture offset along a normalized direction at speed units per
 * second, wrapping each component back into the 0 to 1 range.
 */
using UnityEngine;

public class MaterialOffset : MonoBehaviour {
	public Material material;
	public Vector2 direction;
	public Vector2 Direction
	{
		set
		{
			if (value.sqrMagnitude != 1) {
				value.Normalize();
			}
			direction = value;
		}
	}
	public float speed;
	float currentTime;


	void Awake () {
		if (!material) {
			material = GetComponent<Renderer>().material;
		}
		direction.Normalize();
	}

	void LateUpdate () {
		Vector2 offset = material.mainTextureOffset;
		offset += direction * speed * Time.deltaTime;
		offset.x = Clamp(offset.x);
		offset.y = Clamp(offset.y);
		material.mainTextureOffset = offset;
	}

	/// <summary>
	/// Wraps only once, for example 1.2 becomes 0.2 and -0.1 becomes 0.9, which works for the small
	/// steps taken each frame.
	/// </summary>
	float Clamp (float v) {
		if (v > 1) {
			v -= 1;
		}
		else if (v < 0) {
			v += 1;
		}
		return v;
	}
}
