// Stand-in for the GameAnalytics SDK for Unity: GameAnalyticsSDK.Setup.Settings, the SDK's settings. The
// resource currencies and item types are the ones a resource event may name; they start empty (the
// project's settings asset is not in the repository) and the game adds to them at run time.
using System.Collections.Generic;

namespace GameAnalyticsSDK.Setup
{
	public class Settings
	{
		public List<string> ResourceCurrencies = new List<string>();
		public List<string> ResourceItemTypes = new List<string>();
	}
}
