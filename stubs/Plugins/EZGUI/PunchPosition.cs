// Stand-in for the EZ GUI plug-in: a punch (a quick push that springs back) of a GameObject's
// localPosition by a magnitude; it swings out and settles back on the position it started from.
using UnityEngine;

public class PunchPosition : EZAnimation
{
	protected Vector3 start;
	protected Vector3 magnitude;
	protected GameObject subject;
	protected Transform subTrans;

	public PunchPosition()
	{
		type = ANIM_TYPE.PunchPosition;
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
			subTrans.localPosition = start;
		}
		base._end();
	}

	protected override void LoopReset()
	{
	}

	protected override void WaitDone()
	{
		base.WaitDone();
		if (subTrans != null)
		{
			start = subTrans.localPosition;
		}
	}

	protected override void DoAnim()
	{
		if (subTrans == null)
		{
			_stop();
			return;
		}
		float fFactor = Punch(interval > 0f ? timeElapsed / interval : 1f);
		subTrans.localPosition = start + magnitude * fFactor;
	}

	// A decaying oscillation: 0 at both ends, first peak near 1 early on.
	static float Punch(float t)
	{
		if (t <= 0f || t >= 1f)
		{
			return 0f;
		}
		const float period = 0.3f;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * (2f * Mathf.PI) / period) * 1.6f;
	}

	public static PunchPosition Do(GameObject sub, Vector3 mag, float dur, float delay)
	{
		PunchPosition anim = (PunchPosition)EZAnimator.instance.GetAnimation(ANIM_TYPE.PunchPosition);
		anim.Start(sub, mag, dur, delay);
		return anim;
	}

	public void Start(GameObject sub, Vector3 mag, float dur, float delay)
	{
		subject = sub;
		subTrans = sub.transform;
		m_mode = ANIM_MODE.By;
		start = subTrans.localPosition;
		magnitude = mag;
		StartCommon(linear, dur, delay, null, null);
		EZAnimator.instance.AddAnimation(this);
	}
}
