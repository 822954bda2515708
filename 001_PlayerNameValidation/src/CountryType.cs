/// <summary>
/// Country ids of CountriesConfig that the game picks by itself (from the device language).
/// </summary>
public enum CountryType
{
	UNSTATED = 1,
	CHINA = 7,
	FRANCE = 9,
	GERMANY = 10,
	ITALY = 12,
	JAPAN = 13,
	KOREA = 14,
	PORTUGAL = 17,
	RUSSIA = 18,
	SPAIN = 19,
}
