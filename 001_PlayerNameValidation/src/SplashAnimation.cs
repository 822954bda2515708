/*
 * Plays this object's tween forward on enable and backward on FadeOut, and a receiver is required
 * for both.
 */
using UnityEngine;

public class SplashAnimation : MonoBehaviour
{
	private bool started;
	
	private void OnEnable()
	{
		SendMessage("Reset", SendMessageOptions.RequireReceiver);
		SendMessage("Play", true, SendMessageOptions.RequireReceiver);
	}
	
	private void FadeOut()
	{
		SendMessage("Play", false, SendMessageOptions.RequireReceiver);
	}
	
	private void Disable()
	{
		// The first Disable call only sets the flag; later calls deactivate the object.
		if(!started)
		{
			started = true;
			return;
		}
		gameObject.active = false;
	}
}
