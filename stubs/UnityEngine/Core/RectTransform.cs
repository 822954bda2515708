// Stand-in for the Unity engine: UnityEngine.RectTransform (the Transform of UI objects; adding it to a
// GameObject replaces its plain Transform).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}
	}
}
