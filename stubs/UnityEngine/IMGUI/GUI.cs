// Stand-in for the Unity engine: UnityEngine.GUI (immediate-mode GUI; nothing is drawn). A button is pressed
// in the frame the mouse button 0 goes down inside its rect (GUI space: origin top left).
namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool Button(Rect position, string text)
		{
			Vector3 vMouse = Input.mousePosition;
			float fY = Screen.height - vMouse.y;
			return Input.GetMouseButtonDown(0) && vMouse.x >= position.x && vMouse.x < position.x + position.width && fY >= position.y && fY < position.y + position.height;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
