// Stand-in for the EZ GUI plug-in: the base of every EZ animation. An animation waits its delay,
// then advances its own clock (timeElapsed) by the time EZAnimator hands it each frame, asks the
// subclass to apply the eased value (DoAnim), loops when its duration is negative (ping-pong or
// repeat), and on the end calls its completion delegate and goes back to EZAnimator's pool.
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE
	{
		By,
		To,
		FromTo
	}

	public enum ANIM_TYPE
	{
		Scale,
		RotateEuler,
		FloatValue,
		PunchPosition,
		Alpha,
		ClbFade,
		TranslateLine
	}

	public enum EASING_TYPE
	{
		Default
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public ANIM_TYPE type;
	// A looping animation (negative duration) runs back and forth when pingPong is set, else it
	// starts over (LoopReset) at the end of each pass.
	public bool pingPong = true;
	public bool restartOnRepeat = false;
	// Whether the start delay is waited again before each repeat.
	public bool repeatDelay = false;

	protected ANIM_MODE m_mode;
	protected float timeElapsed;
	protected float interval;
	protected float duration;
	protected float wait;
	protected float m_wait;
	protected float direction = 1f;
	protected Interpolator interpolator;
	protected CompletionDelegate completedDelegate;
	protected CompletionDelegate startDelegate;

	protected bool m_bRunning;
	protected bool m_bLoop;
	protected bool m_bWaitDone;

	public ANIM_MODE Mode
	{
		get { return m_mode; }
	}

	public bool running
	{
		get { return m_bRunning; }
	}

	public abstract object GetSubject();
	protected abstract void DoAnim();
	protected abstract void LoopReset();

	public virtual bool IsSameSubject(object other)
	{
		object subject = GetSubject();
		if (subject == null || other == null)
		{
			return false;
		}
		if (System.Object.ReferenceEquals(subject, other))
		{
			return true;
		}
		// A component names the same subject as its GameObject.
		Component pComponent = other as Component;
		return pComponent != null && System.Object.ReferenceEquals(subject, pComponent.gameObject);
	}

	// Transitions (AnimParams) drive only fades in this project; the other animations refuse them.
	public virtual bool Start(GameObject sub, AnimParams parms)
	{
		Debug.LogError(GetType().Name + " is not started from AnimParams", sub);
		return false;
	}

	// Called once the delay has run out, right before the first eased frame.
	protected virtual void WaitDone()
	{
		m_bWaitDone = true;
	}

	// Resets the running state; subclasses drop their subject after calling this.
	public virtual void Clear()
	{
		m_bRunning = false;
		m_bLoop = false;
		m_bWaitDone = false;
		pingPong = true;
		restartOnRepeat = false;
		repeatDelay = false;
		timeElapsed = 0f;
		wait = 0f;
		m_wait = 0f;
		direction = 1f;
		interpolator = null;
		completedDelegate = null;
		startDelegate = null;
	}

	// Called by the subclasses' Start after they set duration, m_wait and the delegates.
	protected void StartCommon()
	{
		m_bLoop = duration < 0f;
		interval = Mathf.Abs(duration);
		timeElapsed = 0f;
		wait = m_wait;
		direction = 1f;
		m_bWaitDone = false;
		if (interpolator == null)
		{
			interpolator = linear;
		}
	}

	// Sets the easing, duration (negative: loops), delay and delegates, then StartCommon().
	protected void StartCommon(Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		interpolator = interp;
		duration = dur;
		m_wait = delay;
		startDelegate = startDel;
		completedDelegate = del;
		StartCommon();
	}

	// Stops where it is, without the completion delegate.
	public void Stop()
	{
		_stop();
	}

	public virtual void _end()
	{
		CompletionDelegate del = completedDelegate;
		_stop();
		if (del != null)
		{
			del(this);
		}
	}

	protected void _stop()
	{
		m_bRunning = false;
	}

	// EZAnimator.AddAnimation marks it running; a restart waits its delay again.
	internal void MarkStarted()
	{
		m_bRunning = true;
		m_bWaitDone = false;
	}

	// Advances the animation by timeDelta seconds; false once it has ended or been stopped.
	public bool Step(float timeDelta)
	{
		if (!m_bRunning)
		{
			return false;
		}

		if (!m_bWaitDone)
		{
			if (wait > 0f)
			{
				wait -= timeDelta;
				if (wait > 0f)
				{
					return true;
				}
				timeDelta = -wait;
				wait = 0f;
			}
			WaitDone();
			if (startDelegate != null)
			{
				startDelegate(this);
			}
			if (!m_bRunning)
			{
				return false;
			}
		}

		timeElapsed += timeDelta * direction;

		bool bPastEnd = direction > 0f ? timeElapsed >= interval : timeElapsed <= 0f;
		if (!bPastEnd)
		{
			DoAnim();
			return m_bRunning;
		}

		if (!m_bLoop)
		{
			timeElapsed = interval;
			DoAnim();
			if (m_bRunning)
			{
				_end();
			}
			return m_bRunning;
		}

		if (pingPong)
		{
			// Turns around at either end; the overshoot is carried into the way back.
			if (direction > 0f)
			{
				timeElapsed = Mathf.Max(0f, interval - (timeElapsed - interval));
			}
			else
			{
				timeElapsed = Mathf.Min(interval, -timeElapsed);
				LoopReset();
			}
			direction = -direction;
		}
		else
		{
			timeElapsed = interval > 0f ? timeElapsed - interval * Mathf.Floor(timeElapsed / interval) : 0f;
			LoopReset();
		}

		if (repeatDelay && m_wait > 0f)
		{
			wait = m_wait;
			m_bWaitDone = false;
		}
		DoAnim();
		return m_bRunning;
	}

	#region Easing
	// Transitions (AnimParams) leave their easing at Default, which eases linearly.
	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		return linear;
	}

	// Each easing maps time t in [0, d] to a value from b (at 0) to b + c (at d).
	public static float linear(float t, float b, float c, float d)
	{
		if (d <= 0f) return b + c;
		return c * t / d + b;
	}

	// Back easings overshoot by the classic 10% (s = 1.70158).
	public static float backIn(float t, float b, float c, float d)
	{
		if (d <= 0f) return b + c;
		const float s = 1.70158f;
		t /= d;
		return c * t * t * ((s + 1f) * t - s) + b;
	}

	public static float backOut(float t, float b, float c, float d)
	{
		if (d <= 0f) return b + c;
		const float s = 1.70158f;
		t = t / d - 1f;
		return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
	}
	#endregion
}
