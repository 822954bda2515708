/*
 * Restarts the object's UITweener from its beginning each time the object is enabled and plays it
 * forward, while FadeOut plays it in reverse. Played is cleared on enable and set by FadeOut or by
 * disabling.
 */
using UnityEngine;

public class ChangeImageAnimation : MonoBehaviour
{
	private bool played;

	private UITweener tween;

	public bool Played
	{
		get
		{
			return played;
		}
		set
		{
			played = value;
		}
	}
	
	void OnEnable ()
	{
		tween = GetComponent<UITweener>();
		if (!tween)
		{
			return;
		}
		played = false;
		tween.enabled = true;
		tween.ResetToBeginning();
		tween.Play(true);
	}

	void OnDisable ()
	{
		played = true;
	}

	public void FadeOut()
	{
		if (!tween)
		{
			return;
		}
		played = true;
		tween.Play(false);
	}
}
