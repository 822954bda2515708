// Stand-in for the NGUI plug-in: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : TweenValue<float>
{
	UIRect mRect;

	public TweenAlpha()
	{
		from = 1f;
		to = 1f;
	}

	UIRect cachedRect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
			}
			return mRect;
		}
	}

	public override float value
	{
		get { return cachedRect != null ? cachedRect.alpha : 1f; }
		set
		{
			if (cachedRect != null)
			{
				cachedRect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		return Begin<TweenAlpha>(go, duration, alpha);
	}
}
