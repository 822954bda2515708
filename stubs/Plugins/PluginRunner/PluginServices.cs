// Stand-in helper, not a type of any SDK: the public entry of the host and the tests to the service SDK
// stand-ins, as EngineHost is to the engine's. Reset puts them all back as on a new device (nothing
// initialised, configured or signed in, no kept events, requests or answers pending); the local account
// files under Application.persistentDataPath stay.
using Facebook.Unity;
using FyberPlugin;
using GameAnalyticsSDK;
using GooglePlayGames;

namespace PluginStandIns
{
	public static class PluginServices
	{
		public static void Reset()
		{
			PluginCallbackRunner.Reset();
			FB.Reset();
			GameAnalytics.Reset();
			PlayGamesPlatform.Reset();
			Fyber.Reset();
			AdColony.Reset();
		}
	}
}
