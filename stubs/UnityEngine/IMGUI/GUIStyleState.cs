// Stand-in for the Unity engine: UnityEngine.GUIStyleState (colours of one GUIStyle state).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
