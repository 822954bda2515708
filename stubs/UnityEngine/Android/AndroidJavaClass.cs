// Stand-in for the Unity engine: UnityEngine.AndroidJavaClass, a Java class seen from the player (see
// AndroidJavaObject: not on a device, so its statics answer default values).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
