// Stand-in for the Unity engine: UnityEngine.GUIStyle (look of an immediate-mode GUI element).
namespace UnityEngine
{
	public class GUIStyle
	{
		private readonly GUIStyleState m_pNormal = new GUIStyleState();

		public GUIStyleState normal { get { return m_pNormal; } }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}
}
