using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// An image downloaded into the UITexture of a GameObject. A missing image (404), a target
	/// that cannot load or too many failed attempts end as DoneError and show the fallback
	/// texture, if any; other failures can be retried.
	/// </summary>
	public class ImageToDownload : ObjectToDownloadBase
	{
		protected const int MAX_ATTEMPTS = 3;

		protected GameObject m_pTarget;
		protected Texture m_pFallbackTexture;
		protected Texture m_pTexture;

		public ImageToDownload(GameObject pTarget, string sUrl, UtilityWWW.Callback callback = null, Texture pFallbackTexture = null, bool bUseCache = true) : base()
		{
			m_pTarget = pTarget;
			m_sUrl = sUrl;
			m_Callback = callback;
			m_pFallbackTexture = pFallbackTexture;
			m_bUseCache = bUseCache;
		}

		public UITexture GetUITexture()
		{
			return m_pTarget != null ? m_pTarget.GetComponent<UITexture>() : null;
		}

		public override object GetTarget()
		{
			return m_pTexture;
		}

		public override object GetWWWValue(WWW wwwObject)
		{
			return wwwObject.texture;
		}

		public override bool IsLoadable()
		{
			return base.IsLoadable() && m_pTarget != null;
		}

		public override void OnLoadDone(object obj)
		{
			base.OnLoadDone(obj);
			ApplyContentValue(IsValidValue(obj) ? obj : m_pFallbackTexture);
			ExecuteCallback();
		}

		public override void OnLoadError(string sError)
		{
			ApplyContentValue(m_pFallbackTexture);
			base.OnLoadError(sError);
		}

		public override void ApplyContentValue(object value)
		{
			if (IsValidValue(value))
			{
				m_pTexture = (Texture)value;
				UITexture pImage = GetUITexture();
				if (pImage != null)
				{
					pImage.mainTexture = m_pTexture;
				}
			}
		}

		public override bool IsValidValue(object value)
		{
			return value is Texture && (Texture)value != null;
		}

		protected override UtilityWWW.LOAD_STATE GetFailState(string sError)
		{
			if ((sError != null && sError.StartsWith("404")) || m_iAttemptCount >= MAX_ATTEMPTS)
			{
				return UtilityWWW.LOAD_STATE.DoneError;
			}
			return base.GetFailState(sError);
		}
	}
}
