/*
 * Mirrors this object's active state onto its direct children: enabling it activates every child,
 * and disabling it deactivates them. Grandchildren are left to their own parents.
 */
using UnityEngine;

public class ActiveChildren : MonoBehaviour {
	
	protected Transform _cachedTransform;

	public Transform cachedTransform {
		get {
			if (!_cachedTransform)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	void OnEnable() {
		for (int i=0; i<cachedTransform.childCount; i++) {
			cachedTransform.GetChild(i).gameObject.SetActive(true);
		}
	}

	void OnDisable() {
		for (int i=0; i<cachedTransform.childCount; i++) {
			cachedTransform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
