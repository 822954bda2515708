// Stand-in for the Unity engine: UnityEngine.PlayMode (Animation.Play stop rule).
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
