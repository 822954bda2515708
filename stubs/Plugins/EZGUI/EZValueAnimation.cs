// Stand-in for the EZ GUI plug-in: the common part of the animations that run one value of their
// subject from a start by a delta (AnimateScale, AnimateRotationEuler, AnimateFloatValue). By adds
// dest to the value the subject has when the delay ends, and a repeating By animation keeps adding
// (unless restartOnRepeat); To and FromTo run from begin to dest (FromTo with no delay sets the
// begin value at once).
using UnityEngine;

public abstract class EZValueAnimation<T> : EZAnimation
{
	protected T start;
	protected T delta;
	protected T end;

	// Whether the subject is still there to animate.
	protected abstract bool HasSubject { get; }
	// The subject's animated value.
	protected abstract T SubjectValue { get; set; }
	protected abstract T Add(T a, T b);
	protected abstract T Subtract(T a, T b);
	// The eased value at timeElapsed of the run from begin by change.
	protected abstract T Ease(T begin, T change);

	public override void _end()
	{
		if (HasSubject)
		{
			SubjectValue = end;
		}
		base._end();
	}

	protected override void LoopReset()
	{
		if (Mode == ANIM_MODE.By && !restartOnRepeat)
		{
			start = end;
			end = Add(start, delta);
		}
	}

	protected override void WaitDone()
	{
		base.WaitDone();
		if (Mode == ANIM_MODE.By && HasSubject)
		{
			start = SubjectValue;
			end = Add(start, delta);
		}
	}

	protected override void DoAnim()
	{
		if (!HasSubject)
		{
			_stop();
			return;
		}
		SubjectValue = Ease(start, delta);
	}

	// Called by the subclasses' Start once they have set the subject.
	protected void StartValue(ANIM_MODE mode, T begin, T dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		m_mode = mode;
		start = begin;
		delta = mode == ANIM_MODE.By ? dest : Subtract(dest, start);
		end = Add(start, delta);
		StartCommon(interp, dur, delay, startDel, del);
		if (mode == ANIM_MODE.FromTo && delay == 0f)
		{
			SubjectValue = start;
		}
		EZAnimator.instance.AddAnimation(this);
	}
}
