// Stand-in for the NGUI plug-in: a panel groups widgets under one alpha, depth and sorting order
// and may clip them to a region; it draws nothing. The view size is the clip region's size, or
// the screen's when it does not clip.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping
	{
		None,
		SoftClip
	}

	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected int mSortingOrder = 0;
	[SerializeField] protected Clipping mClipping = Clipping.None;
	[SerializeField] protected Vector4 mClipRange;
	[SerializeField] protected Vector2 mClipOffset;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	// Centre (x, y) and size (z, w) of the clip region in the panel's space.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	// Older name of baseClipRegion; setting one turns clipping on.
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set
		{
			mClipRange = value;
			if (mClipping == Clipping.None)
			{
				mClipping = Clipping.SoftClip;
			}
		}
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// The clip region moved by the clip offset (scrolling moves both).
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
		}
	}

	public Vector2 GetViewSize()
	{
		if (mClipping != Clipping.None)
		{
			return new Vector2(mClipRange.z, mClipRange.w);
		}
		return new Vector2(Screen.width, Screen.height);
	}
}
