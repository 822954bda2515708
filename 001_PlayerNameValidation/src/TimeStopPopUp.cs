/*
 * Freezes game time while enabled and sets it back to 1 when disabled.
 */
using UnityEngine;

public class TimeStopPopUp : MonoBehaviour
{
	void OnEnable ()
	{
		Time.timeScale = 0;
	}
	
	void OnDisable()
	{
		Time.timeScale = 1;
	}
}
