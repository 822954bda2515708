/// <summary>
/// Calls GameManager.GUIButtonOK when the chosen trigger happens: a click for OnClick, a press-down
/// for OnPress or a release for OnRelease. Nothing is forwarded while the component is disabled.
/// </summary>
public class ForwardGuiButtonToGameManager : UnityEngine.MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease
	}

	public ForwardGuiButtonToGameManager.Trigger trigger;

	private void OnClick()
	{
		if (!base.enabled)
		{
			return;
		}
		if (this.trigger == ForwardGuiButtonToGameManager.Trigger.OnClick)
		{
			GameManager.GUIButtonOK();
		}
	}

	private void OnPress(bool isPressed)
	{
		if (!base.enabled)
		{
			return;
		}
		if ((isPressed && this.trigger == ForwardGuiButtonToGameManager.Trigger.OnPress) || (!isPressed && this.trigger == ForwardGuiButtonToGameManager.Trigger.OnRelease))
		{
			GameManager.GUIButtonOK();
		}
	}
}
