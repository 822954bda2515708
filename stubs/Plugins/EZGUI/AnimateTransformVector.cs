// Stand-in for the EZ GUI plug-in: the common part of AnimateScale and AnimateRotationEuler, which
// run a Vector3 of a GameObject's transform, each axis eased on its own.
using UnityEngine;

public abstract class AnimateTransformVector : EZValueAnimation<Vector3>
{
	protected GameObject subject;
	protected Transform subTrans;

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

	protected override bool HasSubject
	{
		get { return subTrans != null; }
	}

	protected override Vector3 Add(Vector3 a, Vector3 b)
	{
		return a + b;
	}

	protected override Vector3 Subtract(Vector3 a, Vector3 b)
	{
		return a - b;
	}

	protected override Vector3 Ease(Vector3 begin, Vector3 change)
	{
		return new Vector3(
			interpolator(timeElapsed, begin.x, change.x, interval),
			interpolator(timeElapsed, begin.y, change.y, interval),
			interpolator(timeElapsed, begin.z, change.z, interval));
	}

	public void Start(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		subject = sub;
		subTrans = sub.transform;
		StartValue(mode, begin, dest, interp, dur, delay, startDel, del);
	}
}
