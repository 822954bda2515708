/*
 * Spawns the broken-obstacle particle prefab at the obstacle's position shifted by
 * brokenParticlesOffset, keeping the prefab's own rotation, when OnObstacleBroken is called.
 */
using UnityEngine;

public class ObstacleFX : MonoBehaviour
{
	public GameObject brokenParticles;
	public Vector3 brokenParticlesOffset = new Vector3(0f, .5f, -2f);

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
	}

	void OnObstacleBroken()
	{
		Vector3 wPos = cachedTransform.position + brokenParticlesOffset;
		Instantiate(brokenParticles, wPos, brokenParticles.transform.rotation);
	}
}
