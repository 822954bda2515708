/// <summary>
/// Paces platform extensions: one is allowed once PLATFORMS_BETWEEN_EXTENSIONS platforms have asked
/// without one being shown.
/// </summary>
public static class PlatformExtension
{
	public const int PLATFORMS_BETWEEN_EXTENSIONS = 3;

	private static int s_iPlatformsWithout;

	/// <summary>
	/// Asked once by each created platform that shows no elevator.
	/// </summary>
	public static bool AllowedToShow()
	{
		return ++s_iPlatformsWithout > PLATFORMS_BETWEEN_EXTENSIONS;
	}

	public static void PlatformShown()
	{
		s_iPlatformsWithout = 0;
	}
}
