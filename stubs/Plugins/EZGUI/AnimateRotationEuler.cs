// Stand-in for the EZ GUI plug-in: animates a GameObject's localEulerAngles. By adds dest to the
// angles it has when the delay ends, and a repeating By animation keeps adding (unless
// restartOnRepeat); To runs from the current angles to dest.
using UnityEngine;

public class AnimateRotationEuler : EZAnimation
{
	protected Vector3 start;
	protected Vector3 delta;
	protected Vector3 end;
	protected GameObject subject;
	protected Transform subTrans;

	public AnimateRotationEuler()
	{
		type = ANIM_TYPE.RotateEuler;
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
			subTrans.localEulerAngles = end;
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
			start = subTrans.localEulerAngles;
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
		subTrans.localEulerAngles = new Vector3(
			interpolator(timeElapsed, start.x, delta.x, interval),
			interpolator(timeElapsed, start.y, delta.y, interval),
			interpolator(timeElapsed, start.z, delta.z, interval));
	}

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay)
	{
		AnimateRotationEuler anim = (AnimateRotationEuler)EZAnimator.instance.GetAnimation(ANIM_TYPE.RotateEuler);
		anim.Start(sub, mode, sub.transform.localEulerAngles, dest, interp, dur, delay, null, null);
		return anim;
	}

	// Transitions (AnimParams) drive only fades in this project.
	public override bool Start(GameObject sub, AnimParams parms)
	{
		Debug.LogError("AnimateRotationEuler is not started from AnimParams", sub);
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
			subTrans.localEulerAngles = start;
		}
		EZAnimator.instance.AddAnimation(this);
	}
}
