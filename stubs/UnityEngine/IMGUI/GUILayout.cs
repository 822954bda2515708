// Stand-in for the Unity engine: UnityEngine.GUILayout (automatic-layout GUI; windows run their contents, nothing is
// drawn and no button is ever pressed).
namespace UnityEngine
{
	public static class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			if (func != null)
			{
				func(id);
			}
			return screenRect;
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static void Space(float pixels)
		{
		}
	}
}
