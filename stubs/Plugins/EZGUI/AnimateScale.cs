// Stand-in for the EZ GUI plug-in: animates a GameObject's localScale. By adds dest to the scale
// it has when the delay ends; To and FromTo run from begin to dest (FromTo with no delay sets the
// begin scale at once).
using UnityEngine;

public class AnimateScale : EZAnimation
{
	protected Vector3 start;
	protected Vector3 delta;
	protected Vector3 end;
	protected GameObject subject;
	protected Transform subTrans;

	public AnimateScale()
	{
		type = ANIM_TYPE.Scale;
	}

	public override object GetSubject()
	{
		return subject;
	}

	public override void Clear()
	{
		base.Clear();
		subject = null;
		subTrans = null;
	}

	public override void _end()
	{
		if (subTrans != null)
		{
			subTrans.localScale = end;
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
		if (Mode == ANIM_MODE.By && subTrans != null)
		{
			start = subTrans.localScale;
			end = start + delta;
		}
	}

	protected override void DoAnim()
	{
		if (subTrans == null)
		{
			_stop();
			return;
		}
		subTrans.localScale = new Vector3(
			interpolator(timeElapsed, start.x, delta.x, interval),
			interpolator(timeElapsed, start.y, delta.y, interval),
			interpolator(timeElapsed, start.z, delta.z, interval));
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay)
	{
		return Do(sub, mode, begin, dest, interp, dur, delay, null, null);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateScale anim = (AnimateScale)EZAnimator.instance.GetAnimation(ANIM_TYPE.Scale);
		anim.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	// Transitions (AnimParams) drive only fades in this project.
	public override bool Start(GameObject sub, AnimParams parms)
	{
		Debug.LogError("AnimateScale is not started from AnimParams", sub);
		return false;
	}

	public void Start(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		subject = sub;
		subTrans = sub.transform;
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
			subTrans.localScale = start;
		}
		EZAnimator.instance.AddAnimation(this);
	}
}
