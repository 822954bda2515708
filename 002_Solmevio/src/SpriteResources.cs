using UnityEngine;

/// <summary>
/// Loose sprites (icons outside the atlases) by name, from the Resources folder "Sprites/".
/// </summary>
public static class SpriteResources
{
	private const string RESOURCES_PATH = "Sprites/";

	/// <summary>
	/// The sprite of that name, or null when there is none.
	/// </summary>
	public static Sprite GetSprite(string sName)
	{
		if (string.IsNullOrEmpty(sName))
		{
			return null;
		}

		return Resources.Load<Sprite>(RESOURCES_PATH + sName);
	}
}
