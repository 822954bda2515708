/// <summary>
/// Three UI triggers (button click, back input and tween start), valued 0, 1 and 2.
/// </summary>
public enum RenrenorNGUI_TRIGGER
{
	OnClickButton,
	OnInputBack,
	OnTweenStarted
}
