using System;

/// <summary>
/// Floor themes of BalanceInfo.xml (Platform.Floor names): the themes a run may switch between, and
/// the themes whose platforms join without gaps.
/// </summary>
[Serializable]
public class PlatformThemeRules
{
	public StringArray NormalTheme;
	public StringArray ContinuousThemes;
}
