/*
 * Each time the object is enabled, resets its tween and plays it forward.
 */
using UnityEngine;

public class EnableTween : MonoBehaviour
{
	private void OnEnable()
	{
		SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
	}
}
