// Stand-in for the Unity engine: UnityEngine.AnisotropicFiltering.
namespace UnityEngine
{
	public enum AnisotropicFiltering
	{
		ForceEnable = 2
	}
}
