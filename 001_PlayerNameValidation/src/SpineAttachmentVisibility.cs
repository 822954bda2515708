using UnityEngine;

/// <summary>
/// Shows or hides a skeleton attachment (the helmet): the renderers on and below this object.
/// </summary>
public class SpineAttachmentVisibility : MonoBehaviour
{
	public void SetVisible(bool bVisible)
	{
		foreach (Renderer pRenderer in GetComponentsInChildren<Renderer>(true))
		{
			pRenderer.enabled = bVisible;
		}
	}
}
