using UnityEngine;

/// <summary>
/// A popup that shows a web page. The desktop player has no embedded browser, so once the popup
/// has opened the page goes to the system browser (Application.OpenURL); the popup stays until it
/// is closed.
/// </summary>
public class WebViewPopup : UIPopup
{
	[SerializeField]
	[Header("WebViewPopup")]
	protected UIWidget m_pWebFrame = null;

	protected string m_sUrl = null;

	/// <summary>
	/// Opens the popup on the URL; an open popup moves to the new URL. Null without a prefab.
	/// </summary>
	public static WebViewPopup OpenUrl(string sUrl)
	{
		WebViewPopup pPopup = UIPopupManager.GetPopup<WebViewPopup>();
		if (pPopup != null)
		{
			pPopup.m_sUrl = sUrl;
			if (!pPopup.IsOpen())
			{
				pPopup.Open();
			}
			else if (!pPopup.IsAnimating())
			{
				pPopup.LoadUrl();
			}
		}
		return pPopup;
	}

	/// <summary>
	/// Makes the page area cover the whole screen.
	/// </summary>
	public void SetSizeFullScreen()
	{
		if (m_pWebFrame != null)
		{
			Vector2 vExtents = GetScreenExtents();
			m_pWebFrame.width = Mathf.RoundToInt(vExtents.x);
			m_pWebFrame.height = Mathf.RoundToInt(vExtents.y);
			m_pWebFrame.cachedTransform.localPosition = Vector3.zero;
		}
	}

	protected override void AfterWake()
	{
		base.AfterWake();
		LoadUrl();
	}

	protected void LoadUrl()
	{
		if (!string.IsNullOrEmpty(m_sUrl))
		{
			Application.OpenURL(m_sUrl);
		}
	}
}
