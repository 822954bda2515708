// Stand-in for the NGUI plug-in: the common part of the tweens that move one value of their object
// (value) from `from` to `to`: TweenPosition, TweenScale and TweenAlpha.
using UnityEngine;

public abstract class TweenValue<T> : UITweener
{
	public T from;
	public T to;

	public abstract T value { get; set; }

	// The tween of that type on the object, set to play once from its current value to target; a
	// zero duration sets target at once and leaves the tween disabled.
	protected static TTween Begin<TTween>(GameObject go, float duration, T target) where TTween : TweenValue<T>
	{
		TTween comp = UITweener.Begin<TTween>(go, duration);
		comp.from = comp.value;
		comp.to = target;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetEndToCurrentValue()
	{
		to = value;
	}
}
