// Stand-in for the NGUI plug-in: flips the UISprite on its object through the atlas sprites whose
// names start with namePrefix, framesPerSecond frames a second of real time, looping or stopping
// on the last frame. The project's copy adds GetSprite() and SetFrame(int).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	public UISprite GetSprite()
	{
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		return mSprite;
	}

	protected virtual void Start()
	{
		RebuildSpriteList();
	}

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count <= 1 || mFPS <= 0)
		{
			return;
		}
		mDelta += RealTime.deltaTime;
		float fRate = 1f / mFPS;
		while (mActive && mDelta >= fRate)
		{
			mDelta -= fRate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive)
			{
				ShowFrame();
			}
		}
	}

	public void RebuildSpriteList()
	{
		UISprite sprite = GetSprite();
		mSpriteNames.Clear();
		if (sprite != null && sprite.atlas != null)
		{
			BetterList<string> names = sprite.atlas.GetListOfSprites(mPrefix);
			for (int i = 0; i < names.size; ++i)
			{
				mSpriteNames.Add(names[i]);
			}
		}
	}

	// Shows frame iFrame (wrapped into the frame count) and goes on from there.
	public void SetFrame(int iFrame)
	{
		if (mSpriteNames.Count == 0)
		{
			RebuildSpriteList();
		}
		if (mSpriteNames.Count == 0)
		{
			return;
		}
		mIndex = ((iFrame % mSpriteNames.Count) + mSpriteNames.Count) % mSpriteNames.Count;
		mDelta = 0f;
		ShowFrame();
	}

	void ShowFrame()
	{
		UISprite sprite = GetSprite();
		if (sprite != null && mIndex < mSpriteNames.Count)
		{
			sprite.spriteName = mSpriteNames[mIndex];
			if (mSnap)
			{
				sprite.MakePixelPerfect();
			}
		}
	}
}
