/*
 * Coroutine that activates each splash object in array order, fades out the previous one, and
 * loads nextScene after the last.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour {
	public float individualSplashTime;
	public GameObject[] splashScreens;
	public string nextScene;

	// Use this for initialization
	IEnumerator Start () {
	
		// Runs Length+1 passes. With two splashes: pass 0 shows the first, pass 1 fades it, waits
		// 2 s and shows the second, and pass 2 only fades the second and waits before the load.
		for(int i = 0; i <= splashScreens.Length; i++)
		{
			if(i-1 >= 0)
				splashScreens[i-1].SendMessage("FadeOut", SendMessageOptions.DontRequireReceiver);

			if(i < splashScreens.Length)
			{
				if(i > 0)
					yield return new WaitForSeconds(2f);
				splashScreens[i].active = true;
			}
			yield return new WaitForSeconds(individualSplashTime);
		}
		Application.LoadLevel(nextScene);
	}
}
