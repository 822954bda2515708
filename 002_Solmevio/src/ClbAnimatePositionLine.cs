/*
 * Moves a GameObject's local position along an ILineDrawer path by animating a distance between a
 * start value and an end value. The static Do takes a TranslateLine animation from EZAnimator and
 * passes it to Start. Start stores the subject, distances and timing, then registers the animation
 * with AddAnimation. Each frame, DoAnim turns the eased fraction of elapsed time into a distance
 * and asks the line source for the point at that distance. _end snaps the subject to the end
 * distance, and By and To modes only log warnings rather than adjusting the path.
 */
using UnityEngine;

public class ClbAnimatePositionLine : EZAnimation
{
	public ClbAnimatePositionLine()
	{
		type = EZAnimation.ANIM_TYPE.TranslateLine;
	}

	protected float m_fStart;
	protected float m_fDelta;
	protected float m_fEnd;
	protected ILineDrawer m_pLineSource;
	protected GameObject m_pSubject;
	protected Transform m_tSubTrans;
	protected float m_fTemp;

	public override void Clear()
	{
		base.Clear();
		m_pSubject = null;
		m_tSubTrans = null;
	}

	public override object GetSubject()
	{
		return m_pSubject;
	}

	public override void _end()
	{
		if (m_tSubTrans != null)
		{
			m_tSubTrans.localPosition = m_pLineSource.GetPositionAtDistance(m_fEnd);
		}
		base._end();
	}

	protected override void LoopReset()
	{
		if (Mode == EZAnimation.ANIM_MODE.By && !restartOnRepeat) UnityEngine.Debug.LogWarning("By and To modes are not supported by ClbAnimatePositionLine!");
	}

	protected override void WaitDone()
	{
		base.WaitDone();
		if (Mode == EZAnimation.ANIM_MODE.By || Mode == EZAnimation.ANIM_MODE.To)
		{
			if (m_tSubTrans != null) UnityEngine.Debug.LogWarning("By and To modes are not supported by ClbAnimatePositionLine!");
		}
	}

	protected override void DoAnim()
	{
		if (m_tSubTrans == null)
		{
			this._stop();
			return;
		}

		// The interpolator is given a start of 0 and a change of 1, so it returns a fraction of
		// the run: with begin 2 and dest 10, a fraction of 0.5 gives distance 6. Mathf.Lerp clamps
		// the fraction to 0..1, so an easing that overshoots still stays between the two
		// distances.
		float value = interpolator(timeElapsed, 0, 1, interval);
		float fDistance = Mathf.Lerp(m_fStart, m_fEnd, value);
		Vector3 vPos = m_pLineSource.GetPositionAtDistance(fDistance);
		m_tSubTrans.localPosition = vPos;
	}

	public static ClbAnimatePositionLine Do(GameObject sub, EZAnimation.ANIM_MODE mode, float begin, float dest, ILineDrawer pLineSource, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		ClbAnimatePositionLine anim = (ClbAnimatePositionLine)EZAnimator.instance.GetAnimation(EZAnimation.ANIM_TYPE.TranslateLine);
		anim.Start(sub, mode, begin, dest, pLineSource, interp, dur, delay, startDel, del);
		return anim;
	}

	public override bool Start(GameObject sub, AnimParams parms)
	{
		UnityEngine.Debug.LogError("no Support to ClbAnimatePositionLine.Start(GameObject, AnimParams)", sub);
		return false;
	}

	public void Start(GameObject sub, EZAnimation.ANIM_MODE mode, float begin, float dest, ILineDrawer pLineSource, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		m_pSubject = sub;
		m_tSubTrans = m_pSubject.transform;

		m_fStart = begin;
		m_mode = mode;
		if (mode == EZAnimation.ANIM_MODE.By)
		{
			UnityEngine.Debug.LogWarning("By and To modes are not supported by ClbAnimatePositionLine!");
		}
		else
		{
			m_fDelta = dest - m_fStart;
		}

		m_fEnd = m_fStart + m_fDelta;
		m_pLineSource = pLineSource;
		interpolator = interp;
		duration = dur;
		m_wait = delay;
		completedDelegate = del;
		startDelegate = startDel;
		StartCommon();
		// With no delay, the subject is placed at the start distance at once, so it does not sit
		// at its old position until the first animated frame.
		if (mode == EZAnimation.ANIM_MODE.FromTo && delay == 0)
		{
			m_tSubTrans.localPosition = m_pLineSource.GetPositionAtDistance(m_fStart);
		}

		EZAnimator.instance.AddAnimation(this);
	}

	/// <summary>
	/// Replays the stored run from time zero with the same delay. It does nothing if the
	/// parameterised Start has never set a subject, or after Clear has dropped it.
	/// </summary>
	public void Start()
	{
		if (m_pSubject == null)
		{
			return;
		}
		direction = 1;
		timeElapsed = 0;
		wait = m_wait;
		if (m_mode == EZAnimation.ANIM_MODE.By)
		{
			UnityEngine.Debug.LogWarning("By and To modes are not supported by ClbAnimatePositionLine!");
		}
		EZAnimator.instance.AddAnimation(this);
	}
}
