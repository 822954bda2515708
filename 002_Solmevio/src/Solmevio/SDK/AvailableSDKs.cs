/*
 * SDK identifiers. None is 0 and so the default value; the others follow in order.
 */
namespace Solmevio.SDK
{
	public enum AvailableSDKs
	{
		None,
		Mixpanel,
		Kiwi,
		Crashlytics,
		Hockeyapp,
		Facebook,
		GoogleIAB,
		AppleStore,
		Movile,
		MovCarrier,
		GameCenter,
		GooglePlayGames
	}
}
