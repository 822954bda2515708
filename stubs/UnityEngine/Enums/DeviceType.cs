// Stand-in for the Unity engine: UnityEngine.DeviceType.
namespace UnityEngine
{
	public enum DeviceType
	{
		Desktop = 3
	}
}
