// Stand-in for the NGUI plug-in: plays the tweeners of one tween group on a target (and its
// children when includeChildren), on its trigger (a click or enabling the object) or
// when Play is called. When all of them have finished it runs onFinished and, if asked, disables
// the target. IsRunning tells whether any of them is still playing.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	int mActive = 0;

	// The project's Trigger enum adds OnEnable to NGUI's triggers: play each time the object is enabled.
	bool triggersOnEnable
	{
		get { return trigger.ToString() == "OnEnable"; }
	}

	void Start()
	{
		mStarted = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}

	void OnEnable()
	{
		if (mStarted && triggersOnEnable)
		{
			Play(true);
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Play(true);
		}
	}

	public bool IsRunning()
	{
		return mActive > 0;
	}

	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
			{
				return;
			}
			NGUITools.SetActive(go, true);
		}

		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		List<UITweener> group = new List<UITweener>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i].tweenGroup == tweenGroup)
			{
				group.Add(tweens[i]);
			}
		}
		if (group.Count == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable)
			{
				NGUITools.SetActive(go, false);
			}
			return;
		}

		if (playDirection == Direction.Reverse)
		{
			forward = !forward;
		}
		// All are counted before any plays, so one that finishes at once cannot end the group early.
		mActive = group.Count;
		for (int i = 0; i < group.Count; ++i)
		{
			UITweener tw = group[i];
			if (playDirection == Direction.Toggle)
			{
				EventDelegate.Add(tw.onFinished, OnFinished, true);
				tw.Toggle();
				continue;
			}
			if (resetOnPlay || (resetIfDisabled && !tw.enabled))
			{
				tw.Play(forward);
				tw.ResetToBeginning();
			}
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}
	}

	void OnFinished()
	{
		if (--mActive > 0 || current != null)
		{
			return;
		}
		mActive = 0;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			UITweener tw = UITweener.current;
			if (disableWhenFinished != DisableCondition.DoNotDisable && tw != null && (int)tw.direction == (int)disableWhenFinished)
			{
				NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
			}
		}
		finally
		{
			current = null;
		}
	}
}
