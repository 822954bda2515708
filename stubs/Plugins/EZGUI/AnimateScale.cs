// Stand-in for the EZ GUI plug-in: animates a GameObject's localScale (modes as in EZValueAnimation).
using UnityEngine;

public class AnimateScale : AnimateTransformVector
{
	public AnimateScale()
	{
		type = ANIM_TYPE.Scale;
	}

	protected override Vector3 SubjectValue
	{
		get { return subTrans.localScale; }
		set { subTrans.localScale = value; }
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay)
	{
		return Do(sub, mode, begin, dest, interp, dur, delay, null, null);
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateScale anim = (AnimateScale)EZAnimator.instance.GetAnimation(ANIM_TYPE.Scale);
		anim.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
		return anim;
	}
}
