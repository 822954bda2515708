// Stand-in for the Unity engine: UnityEngine.GUILayoutOption (a layout hint passed to GUILayout calls).
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
