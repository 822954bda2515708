// Stand-in for the Unity engine: UnityEngine.BlendWeights (bones per vertex).
namespace UnityEngine
{
	public enum BlendWeights
	{
		OneBone = 1,
		TwoBones = 2,
		FourBones = 4
	}
}
