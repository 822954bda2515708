/// <summary>
/// The power-ups, named as in PowerupInfo.xml (PowerupName) and in saves and reward data (by name).
/// None (also spelt NONE) is no power-up.
/// </summary>
public enum PowerUpName
{
	None,
	NONE = None,
	Energy,
	Magnetic,
	Invulnerability,
	DoubleCoins,
	DoubleJump,
	Dash,
	SuperStart,
	ConsumableBikerShield,
	SecondChance,
	BikerShield,
	DoubleCoinsRun,
}
