// Stand-in for the Unity engine: UnityEngine.QualitySettings (the desktop player's top quality level).
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int GetQualityLevel()
		{
			// Always 5 here; Unity returns the quality level currently in use.
			return 5;
		}

		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;
		public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
		public static float lodBias { get; set; } = 2f;
		public static int antiAliasing { get; set; } = 2;
		public static int masterTextureLimit { get; set; } = 0;
		public static int maximumLODLevel { get; set; } = 0;
		public static int particleRaycastBudget { get; set; } = 4096;
		public static int pixelLightCount { get; set; } = 4;
		public static int vSyncCount { get; set; } = 1;
	}
}
