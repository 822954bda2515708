using UnityEngine;

/// <summary>
/// The flag that shows a friend's picture at the friend's best-run distance.
/// </summary>
public class FriendObstacleBehaviour : PlatformInteractionObject
{
	/// <summary>The renderer that shows the picture; the first one below the flag if unset.</summary>
	public Renderer m_PictureRenderer;

	public void SetTexture(Texture pTexture)
	{
		if (m_PictureRenderer == null)
		{
			m_PictureRenderer = GetComponentInChildren<Renderer>(true);
		}
		if (m_PictureRenderer != null)
		{
			m_PictureRenderer.material.mainTexture = pTexture;
		}
	}
}
