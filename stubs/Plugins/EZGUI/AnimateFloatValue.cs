// Stand-in for the EZ GUI plug-in: animates the Value of an IFloatValue (the project's interface),
// e.g. Time.timeScale through a small adapter (modes as in EZValueAnimation).
using UnityEngine;

public class AnimateFloatValue : EZValueAnimation<float>
{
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

	protected override bool HasSubject
	{
		get { return subject != null; }
	}

	protected override float SubjectValue
	{
		get { return subject.Value; }
		set { subject.Value = value; }
	}

	protected override float Add(float a, float b)
	{
		return a + b;
	}

	protected override float Subtract(float a, float b)
	{
		return a - b;
	}

	protected override float Ease(float begin, float change)
	{
		return interpolator(timeElapsed, begin, change, interval);
	}

	protected override void DoAnim()
	{
		// A destroyed Unity object behind the interface ends the animation too.
		if (subject != null && subject.Equals(null))
		{
			_stop();
			return;
		}
		base.DoAnim();
	}

	public static AnimateFloatValue Do(IFloatValue sub, ANIM_MODE mode, float begin, float dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateFloatValue anim = (AnimateFloatValue)EZAnimator.instance.GetAnimation(ANIM_TYPE.FloatValue);
		anim.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	public void Start(IFloatValue sub, ANIM_MODE mode, float begin, float dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		subject = sub;
		StartValue(mode, begin, dest, interp, dur, delay, startDel, del);
	}
}
