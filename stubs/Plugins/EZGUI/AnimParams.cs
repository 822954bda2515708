// Stand-in for the EZ GUI plug-in: the settings of one animation in a control-state transition
// (what ClbFade.Start(GameObject, AnimParams) reads).
using UnityEngine;

[System.Serializable]
public class AnimParams
{
	public EZAnimation.ANIM_MODE mode;
	public EZAnimation.EASING_TYPE easing;
	public float delay;
	public float duration;
	public bool pingPong = true;
	public bool restartOnRepeat;
	public bool repeatDelay;
	public Color color = Color.white;
	public Color color2 = Color.white;
	public EZTransition transition;
}
