// Stand-in for the EZ GUI plug-in: the pump that runs EZ animations. It is a MonoBehaviour made on
// first use (kept across scenes) and steps every running animation once a frame by real (unscaled)
// time, so animations keep going while the game is paused through Time.timeScale. Finished and
// stopped animations go back to a pool per ANIM_TYPE, from which GetAnimation hands them out again.
using System.Collections.Generic;
using UnityEngine;

public class EZAnimator : MonoBehaviour
{
	static EZAnimator mInstance;

	readonly List<EZAnimation> mAnimations = new List<EZAnimation>();
	readonly List<EZAnimation> mStepping = new List<EZAnimation>();
	readonly Dictionary<EZAnimation.ANIM_TYPE, Stack<EZAnimation>> mPool = new Dictionary<EZAnimation.ANIM_TYPE, Stack<EZAnimation>>();

	public static EZAnimator instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<EZAnimator>();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	// A pooled animation of that type, or a new one.
	public EZAnimation GetAnimation(EZAnimation.ANIM_TYPE type)
	{
		Stack<EZAnimation> stack;
		if (mPool.TryGetValue(type, out stack) && stack.Count > 0)
		{
			return stack.Pop();
		}
		switch (type)
		{
			case EZAnimation.ANIM_TYPE.Scale: return new AnimateScale();
			case EZAnimation.ANIM_TYPE.RotateEuler: return new AnimateRotationEuler();
			case EZAnimation.ANIM_TYPE.FloatValue: return new AnimateFloatValue();
			case EZAnimation.ANIM_TYPE.PunchPosition: return new PunchPosition();
			case EZAnimation.ANIM_TYPE.ClbFade: return new ClbFade();
			case EZAnimation.ANIM_TYPE.TranslateLine: return new ClbAnimatePositionLine();
			default:
				throw new System.NotSupportedException("EZAnimator has no animation class for " + type);
		}
	}

	public void AddAnimation(EZAnimation anim)
	{
		anim.MarkStarted();
		if (!mAnimations.Contains(anim))
		{
			mAnimations.Add(anim);
		}
	}

	// Stops, without their completion delegates, the running animations of that type on the subject.
	public void Stop(object subject, EZAnimation.ANIM_TYPE type)
	{
		for (int i = 0; i < mAnimations.Count; ++i)
		{
			EZAnimation anim = mAnimations[i];
			if (anim.running && anim.type == type && anim.IsSameSubject(subject))
			{
				anim.Stop();
			}
		}
		Recycle();
	}

	// Stops, without their completion delegates, all running animations on the object.
	public void Cancel(GameObject subject)
	{
		for (int i = 0; i < mAnimations.Count; ++i)
		{
			EZAnimation anim = mAnimations[i];
			if (anim.running && anim.IsSameSubject(subject))
			{
				anim.Stop();
			}
		}
		Recycle();
	}

	void Update()
	{
		float fDelta = Time.unscaledDeltaTime;

		// A completion delegate may start or stop animations, so the frame works on a copy.
		mStepping.Clear();
		mStepping.AddRange(mAnimations);
		for (int i = 0; i < mStepping.Count; ++i)
		{
			EZAnimation anim = mStepping[i];
			if (anim.running)
			{
				anim.Step(fDelta);
			}
		}
		mStepping.Clear();
		Recycle();
	}

	// Moves the animations that are no longer running from the running list to the pool.
	void Recycle()
	{
		for (int i = mAnimations.Count - 1; i >= 0; --i)
		{
			EZAnimation anim = mAnimations[i];
			if (anim.running)
			{
				continue;
			}
			mAnimations.RemoveAt(i);
			anim.Clear();
			Stack<EZAnimation> stack;
			if (!mPool.TryGetValue(anim.type, out stack))
			{
				stack = new Stack<EZAnimation>();
				mPool[anim.type] = stack;
			}
			stack.Push(anim);
		}
	}
}
