/*
 * Shows and hides a tutorial text dialog, clearing and hiding it whenever this object becomes the
 * camera target.
 */
using UnityEngine;

public class UITutorialManager : MonoBehaviour
{
	public ContentController dialog;
	public UILabel text;
	
	void OnCameraChanged(GameObject go)
	{
		if (gameObject != go)
		{
			return;
		}

		this.text.text = string.Empty;
		dialog.Deactivate();
	}
	
	public void OpenDialog(string t)
	{
		dialog.Activate();
		// The dialog is activated before its text is set.
		text.text = t;
	}
	
	public void CloseDialog()
	{
		dialog.Deactivate();
	}
}
