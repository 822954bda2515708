using System;

/// <summary>
/// The run layout of a platform SelectorRule (BalanceInfo.xml): the difficulty levels, the sequence
/// of floor themes (Platform.Floor names; the last repeats) and the metres each theme lasts.
/// </summary>
[Serializable]
public class PlatformGeneralData
{
	public LevelData[] LevelList;
	public StringArray ThemeSequence;
	public StringArray ChangeThemeDistance;
}
