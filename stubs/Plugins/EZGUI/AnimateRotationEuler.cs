// Stand-in for the EZ GUI plug-in: animates a GameObject's localEulerAngles (modes as in
// EZValueAnimation); Do starts from the current angles.
using UnityEngine;

public class AnimateRotationEuler : AnimateTransformVector
{
	public AnimateRotationEuler()
	{
		type = ANIM_TYPE.RotateEuler;
	}

	protected override Vector3 SubjectValue
	{
		get { return subTrans.localEulerAngles; }
		set { subTrans.localEulerAngles = value; }
	}

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay)
	{
		AnimateRotationEuler anim = (AnimateRotationEuler)EZAnimator.instance.GetAnimation(ANIM_TYPE.RotateEuler);
		anim.Start(sub, mode, sub.transform.localEulerAngles, dest, interp, dur, delay, null, null);
		return anim;
	}
}
