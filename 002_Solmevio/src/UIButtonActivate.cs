using UnityEngine;

/// <summary>
/// This script, when attached to a button, will toggle the specified target object's active state.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;	// Game object to activate
	public bool state = true;	// What will happen to the activation state of the object

	void OnClick()
	{
		// This sets rather than toggles, so every click applies the same state. A missing target
		// is ignored.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
