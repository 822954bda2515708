// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo, which state an Animator layer is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal const string BASE_LAYER = "Base Layer.";

		internal AnimatorStateInfo(string sStateName)
		{
			shortNameHash = Animator.StringToHash(sStateName);
			fullPathHash = Animator.StringToHash(BASE_LAYER + sStateName);
		}

		public int shortNameHash { get; private set; }
		public int fullPathHash { get; private set; }

		// Matches the state's name, or its full path "Base Layer.<name>".
		public bool IsName(string name)
		{
			int iHash = Animator.StringToHash(name);
			return iHash == shortNameHash || iHash == fullPathHash;
		}
	}
}
