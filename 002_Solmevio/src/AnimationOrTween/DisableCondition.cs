/*
 * Choices for when to disable the target. The values mirror Direction: DisableAfterReverse is -1,
 * DoNotDisable is 0 and DisableAfterForward is 1.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
