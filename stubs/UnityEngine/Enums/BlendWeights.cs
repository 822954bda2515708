// Stand-in for the Unity engine: UnityEngine.BlendWeights (bones per vertex).
namespace UnityEngine
{
	public enum BlendWeights
	{
		FourBones = 4
	}
}
