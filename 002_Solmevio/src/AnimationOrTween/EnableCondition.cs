/*
 * Three options for how a target's disabled state is handled, valued 0, 1 and 2 in declared order.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
