using UnityEngine;

/// <summary>
/// This script, when attached to a widget allows you to switch to a new Unity level when the widget gets clicked on with the mouse.
/// IMPORTANT!!!! EXACTLY THE SAME AS on NGUI But forced to be executed when attached to GUIManager
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
	public string levelName;

	void OnClick ()
	{
		if (!string.IsNullOrEmpty(levelName))
			Application.LoadLevel(levelName);
	}
}
