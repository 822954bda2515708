// Stand-in for the Unity engine: UnityEngine.DeviceOrientation.
namespace UnityEngine
{
	public enum DeviceOrientation
	{
		Unknown = 0
	}
}
