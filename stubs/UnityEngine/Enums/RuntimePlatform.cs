// Stand-in for the Unity engine: UnityEngine.RuntimePlatform (values as in Unity).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}
}
