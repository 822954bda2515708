// Stand-in for the EZ GUI plug-in: animates the Value of an IFloatValue (the project's interface),
// e.g. Time.timeScale through a small adapter. By adds dest to the value it has when the delay
// ends; To and FromTo run from begin to dest.
using UnityEngine;

public class AnimateFloatValue : EZAnimation
{
	protected float start;
	protected float delta;
	protected float end;
	protected IFloatValue subject;

	public AnimateFloatValue()
	{
		type = ANIM_TYPE.FloatValue;
	}

	public override object GetSubject()
	{
		return subject;
	}

	public override void Clear()
	{
		base.Clear();
		subject = null;
	}

	public override void _end()
	{
		if (subject != null)
		{
			subject.Value = end;
		}
		base._end();
	}

	protected override void LoopReset()
	{
		if (Mode == ANIM_MODE.By && !restartOnRepeat)
		{
			start = end;
			end = start + delta;
		}
	}

	protected override void WaitDone()
	{
		base.WaitDone();
		if (Mode == ANIM_MODE.By && subject != null)
		{
			start = subject.Value;
			end = start + delta;
		}
	}

	protected override void DoAnim()
	{
		// A destroyed Unity object behind the interface ends the animation too.
		if (subject == null || subject.Equals(null))
		{
			_stop();
			return;
		}
		subject.Value = interpolator(timeElapsed, start, delta, interval);
	}

	public static AnimateFloatValue Do(IFloatValue sub, ANIM_MODE mode, float begin, float dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateFloatValue anim = (AnimateFloatValue)EZAnimator.instance.GetAnimation(ANIM_TYPE.FloatValue);
		anim.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	// Transitions (AnimParams) drive only fades in this project.
	public override bool Start(GameObject sub, AnimParams parms)
	{
		Debug.LogError("AnimateFloatValue is not started from AnimParams", sub);
		return false;
	}

	public void Start(IFloatValue sub, ANIM_MODE mode, float begin, float dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		subject = sub;
		m_mode = mode;
		start = begin;
		delta = mode == ANIM_MODE.By ? dest : dest - start;
		end = start + delta;
		interpolator = interp;
		duration = dur;
		m_wait = delay;
		startDelegate = startDel;
		completedDelegate = del;
		StartCommon();
		if (mode == ANIM_MODE.FromTo && delay == 0f)
		{
			subject.Value = start;
		}
		EZAnimator.instance.AddAnimation(this);
	}
}
