// Stand-in for the Unity engine: UnityEngine.GUI (immediate-mode GUI; nothing is drawn and no button is ever pressed).
namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
