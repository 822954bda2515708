namespace Solmevio.AdSystem
{
	/// <summary>
	/// Banner is zero, so it is the default ad type.
	/// </summary>
	public enum RenrenorAdType
	{
		Banner,
		Non_Rewarded,
		Rewarded,

		// Spellings used by the game.
		BANNER = Banner,
		INTERSTITIAL = Non_Rewarded,
		REWARD = Rewarded
	}
}
