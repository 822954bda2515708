using System;

/// <summary>
/// Root of BalanceInfo.xml: the selector drawing platform names, the selector drawing power-up
/// pickups, and the floor theme rules.
/// </summary>
[Serializable]
public class BalanceData
{
	public SpawnSelector PlatformSpawnSelector;
	public SpawnSelector PowerupSpawnSelector;
	public PlatformThemeRules PlatformThemeRules;
}
