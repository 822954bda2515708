// Stand-in for the Fyber SDK for Unity: FyberPlugin.AdFormat.
namespace FyberPlugin
{
	public enum AdFormat
	{
		INTERSTITIAL,
		REWARDED_VIDEO
	}
}
