// Stand-in for the Unity engine: UnityEngine.Screen (a 1280x720 window).
namespace UnityEngine
{
	public static class Screen
	{
		private static int s_iWidth = 1280;
		private static int s_iHeight = 720;

		public static int width { get { return s_iWidth; } }
		public static int height { get { return s_iHeight; } }
		public static int sleepTimeout { get; set; } = -2;
	}
}
