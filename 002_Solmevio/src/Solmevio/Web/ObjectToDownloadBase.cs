using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// Base of a thing downloaded through UtilityWWW: keeps the URL, the callback, the load state
	/// and the number of attempts. Subclasses say how the WWW answer becomes their content.
	/// </summary>
	public abstract class ObjectToDownloadBase : IObjectToLoad
	{
		protected UtilityWWW.LOAD_STATE m_eLoadState = UtilityWWW.LOAD_STATE.NotStarted;
		protected Downloader m_pLoader;
		protected int m_iAttemptCount;
		protected bool m_bUseCache = true;

		protected ObjectToDownloadBase()
		{
		}

		#region IObjectToLoad

		public string m_sUrl { get; set; }

		public UtilityWWW.Callback m_Callback { get; set; }

		/// <summary>
		/// Whether an earlier download of the same URL may be reused.
		/// </summary>
		public bool bUseCache
		{
			get { return m_bUseCache; }
		}

		public abstract object GetTarget();

		public abstract object GetWWWValue(WWW wwwObject);

		public abstract void ApplyContentValue(object value);

		public abstract bool IsValidValue(object value);

		public UtilityWWW.ADD_RESULT StartDownload()
		{
			return UtilityWWW.AddToList(this);
		}

		public bool CancelDownload()
		{
			return UtilityWWW.Cancel(this);
		}

		public virtual bool IsLoadable()
		{
			return !string.IsNullOrEmpty(m_sUrl);
		}

		public virtual void OnLoadStart()
		{
			m_iAttemptCount++;
			m_eLoadState = UtilityWWW.LOAD_STATE.Loading;
		}

		/// <summary>
		/// Only sets the state; subclasses apply the value and call back.
		/// </summary>
		public virtual void OnLoadDone(object obj)
		{
			m_eLoadState = IsValidValue(obj) ? UtilityWWW.LOAD_STATE.DoneSuccess : GetFailState("Invalid content");
		}

		public virtual void OnLoadError(string sError)
		{
			m_eLoadState = GetFailState(sError);
			ExecuteCallback();
		}

		public UtilityWWW.LOAD_STATE GetLoadState()
		{
			return m_eLoadState;
		}

		public void SetLoader(Downloader loader)
		{
			m_pLoader = loader;
		}

		public Downloader GetLoader()
		{
			return m_pLoader;
		}

		public int GetAttemptCount()
		{
			return m_iAttemptCount;
		}

		#endregion
		#region Load results

		/// <summary>
		/// The content was taken from an earlier download (ApplyContentValue has run).
		/// </summary>
		public virtual void OnLoadFromCache()
		{
			m_eLoadState = UtilityWWW.LOAD_STATE.DoneSuccessCache;
			ExecuteCallback();
		}

		public virtual void OnLoadCanceled()
		{
			m_eLoadState = UtilityWWW.LOAD_STATE.Canceled;
		}

		/// <summary>
		/// A failure can be retried (Error) unless the object cannot be loaded at all (DoneError).
		/// </summary>
		protected virtual UtilityWWW.LOAD_STATE GetFailState(string sError)
		{
			return IsLoadable() ? UtilityWWW.LOAD_STATE.Error : UtilityWWW.LOAD_STATE.DoneError;
		}

		protected void ExecuteCallback()
		{
			if (m_Callback != null)
			{
				m_Callback(this);
			}
		}

		#endregion
	}
}
