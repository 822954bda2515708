// Stand-in for the Unity engine: UnityEngine.StateMachineBehaviour, a script on an Animator state.
// (Unity derives it from ScriptableObject, which the game never names.) The Animator calls OnStateEnter/OnStateExit when Play changes its state and OnStateUpdate every frame.
namespace UnityEngine
{
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
