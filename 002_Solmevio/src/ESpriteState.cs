/// <summary>
/// The looks a styled widget has, as UIButton's states; the value indexes a SpriteStyle's colours.
/// </summary>
public enum ESpriteState
{
	NORMAL,
	HOVER,
	PRESSED,
	DISABLED
}
