using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Time and delayed calls that ignore Time.timeScale, for code that runs while the game is paused.
/// </summary>
public static class InvokeHelper
{
	public static float DeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static float TotalTime
	{
		get { return Time.unscaledTime; }
	}

	/// <summary>
	/// A wait of that many unscaled seconds, to yield from a coroutine.
	/// </summary>
	public static IEnumerator WaitForSeconds(float fSeconds)
	{
		float fEnd = TotalTime + fSeconds;
		while (TotalTime < fEnd)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Calls the target's method of that name (public or not, without parameters) after that many
	/// unscaled seconds, as MonoBehaviour.Invoke does in scaled time. Nothing is called if the target
	/// is destroyed or disabled before then.
	/// </summary>
	public static void Invoke(MonoBehaviour pTarget, string sMethod, float fDelay)
	{
		MethodInfo pMethod = pTarget.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (pMethod == null)
		{
			Debug.LogError("InvokeHelper: " + pTarget.GetType().Name + " has no method " + sMethod);
			return;
		}
		pTarget.StartCoroutine(InvokeRoutine(pTarget, pMethod, fDelay));
	}

	private static IEnumerator InvokeRoutine(MonoBehaviour pTarget, MethodInfo pMethod, float fDelay)
	{
		yield return WaitForSeconds(fDelay);
		if (pTarget != null)
		{
			pMethod.Invoke(pTarget, null);
		}
	}
}
