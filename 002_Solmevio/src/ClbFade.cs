/*
 * Fades the colour, or only the alpha, of one or more IColorable objects from a start colour to an
 * end colour over time. The static Do and DoAlpha overloads wrap a single target in an array, take
 * a ClbFade from EZAnimator, set the alpha-only flag and call Start. Start computes start, delta
 * and end, registers the animation, and for an undelayed FromTo applies the start colour at once.
 * Each frame DoAnim moves each channel from start by delta and writes the result to the live
 * targets through SetColor, and _end writes the exact end colour. In By and To modes WaitDone
 * re-reads the start colour after the delay, and LoopReset lets By keep accumulating across
 * repeats.
 */
using UnityEngine;

public class ClbFade : EZAnimation
{
	public ClbFade()
	{
		type = EZAnimation.ANIM_TYPE.ClbFade;
	}

	protected Color start;
	protected Color delta;
	protected Color end;
	protected IColorable[] vSprites;
	protected Color temp;

	/// <summary>
	/// When true, only the alpha channel is interpolated and written, through SetColorAlpha, so
	/// each target keeps its own RGB.
	/// </summary>
	protected bool m_bOnlyAlpha = false;

	public override void Clear()
	{
		base.Clear();
		m_bOnlyAlpha = false;
		vSprites = null;
	}

	public override object GetSubject()
	{
		return vSprites;
	}

	/// <summary>
	/// Besides the base comparison, an animation with exactly one target also matches that target
	/// itself, so a caller holding the IColorable rather than the array still finds it.
	/// </summary>
	public override bool IsSameSubject(object other)
	{
		if (other == null) return false;

		if (base.IsSameSubject(other))
			return true;

		if (vSprites != null && vSprites.Length == 1)
			return System.Object.ReferenceEquals(vSprites[0], other);
		return false;
	}
	
	public override void _end()
	{
		if (vSprites != null)
		{
			// Writes end so the targets finish on the exact end colour, whatever value the last
			// frame produced.
			SetColor( end );
		}

		base._end();
	}
	
	protected override void LoopReset()
	{
		// In By mode without restartOnRepeat, each repeat continues from where the last one ended.
		// For example, alpha starting at 0.2 with a delta of 0.3 runs 0.2 to 0.5, then 0.5 to 0.8.
		if (Mode == EZAnimation.ANIM_MODE.By && !restartOnRepeat)
		{
			start = end;
			end = start + delta;
		}
	}

	protected override void WaitDone()
	{
		base.WaitDone();
		
		if (Mode == EZAnimation.ANIM_MODE.By || Mode == EZAnimation.ANIM_MODE.To)
		{
			if (vSprites != null)
			{
				// The start colour is read again after the delay, so the change applies from the
				// colour the sprite has when it actually begins. In By mode delta keeps the value
				// computed in Start; in To mode delta is rebuilt so the fade still ends at the target.
				Color target = end;
				start = GetColor();
				if (Mode == EZAnimation.ANIM_MODE.To)
				{
					if (m_bOnlyAlpha)
						delta = new Color(0, 0, 0, target.a - start.a);
					else
						delta = new Color(target.r - start.r, target.g - start.g, target.b - start.b, target.a - start.a);
				}
				end = start + delta;
			}
		}
	}

	protected override void DoAnim()
	{
		if (vSprites == null)
		{
			this._stop();
			return;
		}

		// In alpha-only mode, temp keeps the other channels it was given in Start, but SetColor
		// then writes only alpha, so those channels are never applied.
		if (m_bOnlyAlpha)
		{
			temp.a = interpolator(timeElapsed, start.a, delta.a, interval);
		}
		else
		{
			// Each channel is eased from its start value by its change over the interval, using
			// the elapsed time.
			temp.r = interpolator(timeElapsed, start.r, delta.r, interval);
			temp.g = interpolator(timeElapsed, start.g, delta.g, interval);
			temp.b = interpolator(timeElapsed, start.b, delta.b, interval);
			temp.a = interpolator(timeElapsed, start.a, delta.a, interval);
		}

		SetColor( temp );
	}

	/*
	 * 페이드 애니메이션
	 * sprt - UITexture, SpriteText, Sprite, TextLabel
	 * dest - 변화될 색
	 * interp - EZAnimation.Linear / EZAnimation.InQuad / EZAnimation.OutQuad / EZAnimation.InOutQuad / EZAnimation.InCubic / EZAnimation.OutCubic / EZAnimation.InOutCubic 등
	 * 기타 다른 인수는 EZAnimation.ANIM_MODE.To 참조
	 */
	public static ClbFade Do(IColorable sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null, bool bOnlyAlpha = false)
	{
		return Do(new IColorable[] { sprt }, mode, begin, dest, interp, dur, delay, startDel, del, bOnlyAlpha);
	}
	public static ClbFade Do(IColorable sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null, bool bOnlyAlpha = false)
	{
		return Do(new IColorable[] { sprt }, mode, dest, interp, dur, delay, startDel, del, bOnlyAlpha);
	}
	/*
	 * 페이드 애니메이션
	 * sprt - 색변화를 줄 UITexture, SpriteText, Sprite, TextLabel (ex. new IColorable[] { sprt1, sprt2 } )
	 * dest - 변화될 색
	 * interp - EZAnimation.Linear / EZAnimation.InQuad / EZAnimation.OutQuad / EZAnimation.InOutQuad / EZAnimation.InCubic / EZAnimation.OutCubic / EZAnimation.InOutCubic 등
	 * ELSE - EZAnimation.ANIM_MODE.To 참조
	 */
	public static ClbFade Do(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null, bool bOnlyAlpha = false)
	{
		ClbFade anim = (ClbFade)EZAnimator.instance.GetAnimation(EZAnimation.ANIM_TYPE.ClbFade);
		// The flag must be set before Start, because Start reads it to decide which channels make
		// up start and delta.
		anim.m_bOnlyAlpha = bOnlyAlpha;
		anim.Start(sprt, mode, begin, dest, interp, dur, delay, startDel, del );
		return anim;
	}
	public static ClbFade Do(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null, bool bOnlyAlpha = false)
	{
		ClbFade anim = (ClbFade)EZAnimator.instance.GetAnimation(EZAnimation.ANIM_TYPE.ClbFade);
		anim.m_bOnlyAlpha = bOnlyAlpha;
		anim.Start(sprt, mode, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	public static ClbFade DoAlpha(IColorable sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, begin, dest, interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, dest, interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, begin, dest, interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, dest, interp, dur, delay, startDel, del, true);
	}

	public static ClbFade DoAlpha(IColorable sprt, EZAnimation.ANIM_MODE mode, float fBegin, float fDest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		// The float alpha overloads pack the value into a Color with zero RGB. Because the
		// alpha-only flag is set, those zeros are never written to the targets.
		return ClbFade.Do(sprt, mode, new Color(0, 0, 0, fBegin), new Color(0, 0, 0, fDest), interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable sprt, EZAnimation.ANIM_MODE mode, float fDest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, new Color(0, 0, 0, fDest), interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable[] sprt, EZAnimation.ANIM_MODE mode, float fBegin, float fDest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, new Color(0, 0, 0, fBegin), new Color(0, 0, 0, fDest), interp, dur, delay, startDel, del, true);
	}
	public static ClbFade DoAlpha(IColorable[] sprt, EZAnimation.ANIM_MODE mode, float fDest, EZAnimation.Interpolator interp, float dur, float delay = 0, EZAnimation.CompletionDelegate startDel = null, EZAnimation.CompletionDelegate del = null)
	{
		return ClbFade.Do(sprt, mode, new Color(0, 0, 0, fDest), interp, dur, delay, startDel, del, true);
	}


	public override bool Start(GameObject sub, AnimParams parms)
	{
		if (sub == null) return false;
		// Searches the object and its children, inactive ones included, for components
		// implementing IColorable. If none are found, the call returns false and nothing starts.
		Component[] vCs = sub.GetComponentsInChildren(typeof(IColorable), true);
		if (vCs == null || vCs.Length == 0) return false;

		IColorable[] vIs = new IColorable[vCs.Length];
		for (int i = 0; i < vCs.Length; ++i)
		{
			vIs[i] = (IColorable)vCs[i];
		}
		pingPong = parms.pingPong;
		restartOnRepeat = parms.restartOnRepeat;
		repeatDelay = parms.repeatDelay;

		// FromTo runs from color to color2. Any other mode starts from the first target's current
		// colour and uses color as the destination, or as the offset in By mode.
		if (parms.mode == ANIM_MODE.FromTo)
		{
			Start(vIs, parms.mode, parms.color, parms.color2, EZAnimation.GetInterpolator(parms.easing), parms.duration, parms.delay, null, parms.transition.OnAnimEnd);
		}
		else
		{
			Start(vIs, parms.mode, vIs[0].Color, parms.color, EZAnimation.GetInterpolator(parms.easing), parms.duration, parms.delay, null, parms.transition.OnAnimEnd);
		}
		return true;
	}
	public void Start(IColorable sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		// Reads the target's current colour as the start, so the fade runs from wherever the
		// target is now.
		Start(sprt, mode, sprt.Color, dest, interp, dur, delay, startDel, del);
	}
	public void Start(IColorable sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		Start(new IColorable[] { sprt }, mode, begin, dest, interp, dur, delay, startDel, del);
	}
	public void Start(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		// vSprites is assigned first because GetColor reads it to supply the start colour.
		this.vSprites = sprt;
		Start(sprt, mode, GetColor(), dest, interp, dur, delay, startDel, del);
	}
	public void Start(IColorable[] sprt, EZAnimation.ANIM_MODE mode, Color begin, Color dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		this.vSprites = sprt;

		// In alpha-only mode, start keeps the first live target's RGB and takes only begin's
		// alpha; otherwise begin replaces start entirely.
		start = GetColor();
		if (m_bOnlyAlpha)
		{
			start.a = begin.a;
		}
		else
		{
			start = begin;
		}
		m_mode = mode;
		if (m_bOnlyAlpha)
		{
			// By treats dest as an offset, while other modes subtract the start. For example,
			// alpha 0.2 toward dest alpha 1 gives a delta of 0.8 and an end of 1.
			if (mode == EZAnimation.ANIM_MODE.By)
			{
				delta = new Color(0, 0, 0, dest.a);
			}
			else
			{
				delta = new Color(0, 0, 0, dest.a - start.a);
			}
		}
		else
		{
			if (mode == EZAnimation.ANIM_MODE.By)
			{
				delta = dest;
			}
			else
			{
				delta = new Color(dest.r - start.r, dest.g - start.g, dest.b - start.b, dest.a - start.a);
			}
		}
		end = start + delta;
		temp = start;

		interpolator = interp;
		duration = dur;
		m_wait = delay;
		completedDelegate = del;
		startDelegate = startDel;
		StartCommon();
		// With no delay, a FromTo fade shows its start colour immediately instead of leaving the
		// targets' previous colour until the first frame.
		if (mode == EZAnimation.ANIM_MODE.FromTo && delay == 0)
		{
			SetColor(start);
		}

		EZAnimator.instance.AddAnimation(this);
	}

	/// <summary>
	/// Replays the stored fade from time zero. In By mode it first re-reads the current colour, so
	/// the offset is added again on top of wherever the targets now are.
	/// </summary>
	public void Start()
	{
		if (vSprites == null)
		{
			return;
		}
		direction = 1;
		timeElapsed = 0;
		wait = m_wait;
		if (m_mode == EZAnimation.ANIM_MODE.By)
		{
			start = GetColor();
			end = start + delta;
		}
		EZAnimator.instance.AddAnimation(this);
	}

	protected virtual void SetColor( Color c )
	{
		for (int i = 0; i < vSprites.Length; ++i)
		{
			// Entries that are null, or whose Equals(null) is true as for destroyed Unity objects,
			// are skipped, and the remaining targets are still updated.
			if (vSprites[i] == null || vSprites[i].Equals(null))
				continue;
			if (m_bOnlyAlpha)
			{
				vSprites[i].SetColorAlpha(c.a);
			}
			else
			{
				vSprites[i].Color = c;
			}
		}
	}

	/// <summary>
	/// Returns the colour of the first live target. If every entry is null or destroyed, it falls
	/// back to the current end colour.
	/// </summary>
	protected Color GetColor()
	{
		for (int i = 0; i < vSprites.Length; ++i)
		{
			if (vSprites[i] == null || vSprites[i].Equals(null))
				continue;

			return vSprites[i].Color;
		}
		return end;
	}
}//end ClbFade
