/// <summary>
/// The game's ad events. A member's name is the event name in AdSystemConfig (EventName) and in
/// the ad handler's [AdEventHandler] attributes.
/// </summary>
public enum AD_TYPE
{
	Interstitial,
	Loading,
	RewardPowerup,
	RewardRuby,
	SecondChance,
}
