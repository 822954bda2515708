using UnityEngine;

/// <summary>
/// A screen can have more than a ContentSwitcher that opens several ContentControllers. This component detect comunication between screens receiving messages and activate/desactivate the related ContentController
/// </summary>
public class ContentSwitcher : MonoBehaviour 
{
	/// <summary>
	/// The related ContentController
	/// </summary>
	public ContentController screen;

	/// <summary>
	/// If alwaysOn is enabled the screen will be shown always
	/// </summary>
	public bool alwaysOn;

	/// <summary>
	/// Activate/Deactivate the screen if the received GameObject is the related ContentSwitcher
	/// </summary>
	/// <param name="go">
	/// A <see cref="GameObject"/>
	/// </param>
	private void OnCameraChanged(GameObject go)
	{
		// The screen is on for the matching switcher or when alwaysOn is set; no call is made when
		// its state already fits.
		bool shouldBeActive = gameObject == go || alwaysOn;
		
		if(screen.gameObject.active == shouldBeActive)
			return;
		
		if(shouldBeActive)
			screen.Activate();
		else
			screen.Deactivate();
	}
	
	/// <summary>
	/// Deactivates the receiving screen
	/// </summary>
	private void OnTabClosed()
	{
		screen.Deactivate();
	}
}
