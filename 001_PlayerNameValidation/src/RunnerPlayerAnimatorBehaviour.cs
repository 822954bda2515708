using UnityEngine;
using System;

/// <summary>
/// On the player's Animator states: reports each state entered and left by its short name hash.
/// </summary>
public class RunnerPlayerAnimatorBehaviour : StateMachineBehaviour
{
	public static event Action<int> OnStateMachineMoveEvt;
	public static event Action<int> OnStateMachineExitEvt;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStateMachineMoveEvt != null)
		{
			OnStateMachineMoveEvt(stateInfo.shortNameHash);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStateMachineExitEvt != null)
		{
			OnStateMachineExitEvt(stateInfo.shortNameHash);
		}
	}
}
