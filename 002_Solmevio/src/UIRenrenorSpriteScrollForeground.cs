using UnityEngine;

/// <summary>
/// A sprite laid over a scroll list while the list is built: shown at once, and hidden at once or
/// by fading out over m_fFadeDuration (the object is switched off when the fade ends).
/// </summary>
public class UIRenrenorSpriteScrollForeground : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected UISprite m_pSprite;

	[SerializeField]
	protected float m_fFadeDuration = 0.3f;

	#endregion
	#region Public interface

	public void SetVisible(bool bVisible, bool bAnimated)
	{
		UISprite pSprite = GetSprite();
		if (pSprite == null)
		{
			return;
		}

		GameObject pObject = pSprite.gameObject;
		TweenAlpha pFade = pObject.GetComponent<TweenAlpha>();

		if (bVisible)
		{
			if (pFade != null)
			{
				pFade.enabled = false;
			}
			pSprite.alpha = 1f;
			pObject.SetActive(true);
		}
		else if (bAnimated && pObject.activeInHierarchy && m_fFadeDuration > 0f)
		{
			pFade = TweenAlpha.Begin(pObject, m_fFadeDuration, 0f);
			EventDelegate.Add(pFade.onFinished, OnFadeFinished, true);
		}
		else
		{
			if (pFade != null)
			{
				pFade.enabled = false;
			}
			pObject.SetActive(false);
		}
	}

	#endregion
	#region Private methods

	private UISprite GetSprite()
	{
		if (m_pSprite == null)
		{
			m_pSprite = GetComponent<UISprite>();
		}
		return m_pSprite;
	}

	private void OnFadeFinished()
	{
		UISprite pSprite = GetSprite();
		if (pSprite != null)
		{
			pSprite.gameObject.SetActive(false);
		}
	}

	#endregion
}
