/*
 * Spawns a particle effect when the Battery on the same object reports collection; Awake needs
 * that Battery to exist.
 */
using UnityEngine;

public class BatteryFX : MonoBehaviour 
{
	public GameObject collectedParticles;
	
	protected Transform _cachedTransform;	// A reference to the transform component
	
	public Vector3 collectedParticlesOffset = new Vector3(0, 0.5f, -2f);

	public Transform 		cachedTransform 
	{
		get 
		{
			if (_cachedTransform == null) 
				_cachedTransform = transform;
			
			return _cachedTransform;
		}
	}

	void Awake ()
	{
		var battery = GetComponent<Battery>();
		
		battery.OnBatteryCollected += OnBatteryCollected;
	}
	
	void OnBatteryCollected ()
	{
		// With the default offset, an object at (3, 1, 0) spawns particles at (3, 1.5, -2).
		var pos = cachedTransform.position + collectedParticlesOffset;
		
		Instantiate(collectedParticles, pos, collectedParticles.transform.rotation);
	}
}
