// Stand-in for the Unity engine: UnityEngine.Screen (a 1280x720 window unless the Host sets another resolution).
namespace UnityEngine
{
	public static class Screen
	{
		private static int s_iWidth = 1280;
		private static int s_iHeight = 720;

		public static int width { get { return s_iWidth; } }
		public static int height { get { return s_iHeight; } }
		public static int sleepTimeout { get; set; } = -2;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_iWidth = width;
			s_iHeight = height;
		}
	}
}
