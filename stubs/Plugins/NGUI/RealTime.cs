// Stand-in for the NGUI plug-in: real (unscaled) time, so the UI keeps moving while the game is
// paused through Time.timeScale.
using UnityEngine;

public static class RealTime
{
	public static float time
	{
		get { return Time.unscaledTime; }
	}

	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
