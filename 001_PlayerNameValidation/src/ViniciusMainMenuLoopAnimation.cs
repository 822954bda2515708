using UnityEngine;

/// <summary>
/// Loops a main-menu animation by firing the "ResetLoop" trigger after a random wait or on a new
/// touch.
/// </summary>
public class ViniciusMainMenuLoopAnimation : StateMachineBehaviour {

	float iRandomLoopCounter = 0f;
	int iRandomLoopAmount = 6;
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("Jump"))
		{
			FXManager.PlaySound("revive", false, true);
		}
		// Records the entry time that OnStateUpdate measures against.
		iRandomLoopCounter = Time.time;
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(Time.time - iRandomLoopCounter > iRandomLoopAmount || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
		{
			// Random.Range with ints excludes the upper bound, so the next wait is 6 to 14
			// seconds.
			iRandomLoopAmount = Random.Range(6, 15);
			animator.SetTrigger("ResetLoop");
			iRandomLoopCounter = Time.time;
		}
	}
}
