using UnityEngine;

/// <summary>
/// Browser calls of the WebGL player.
/// </summary>
public static class RenrenorWebGL
{
	/// <summary>
	/// Opens the address in a new browser tab, leaving the game's page open.
	/// </summary>
	public static void OpenURL(string sUrl)
	{
		if (string.IsNullOrEmpty(sUrl))
		{
			return;
		}
		Application.OpenURL(sUrl);
	}
}
