using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// One download of a URL shared by every object that asked for it. UtilityWWW polls IsLoaded
	/// and then calls CompleteLoad, which hands the content (or the error) to each object; the
	/// content of the first object is kept as the cache value of the URL.
	/// </summary>
	public class Downloader
	{
		public string m_sURL;

		/// <summary>
		/// Type of the first object, used to clear the cache by type.
		/// </summary>
		public Type m_Type;

		protected List<IObjectToLoad> m_lObjects = new List<IObjectToLoad>();
		protected WWW m_pWWW;
		protected object m_pCacheValue;
		protected string m_sError;
		protected bool m_bLoaded;

		/// <summary>
		/// Without bStartDownload nothing is fetched: the downloader only carries a value set with
		/// SetCacheValueForced (e.g. content saved on disk).
		/// </summary>
		public Downloader(string sUrl, bool bStartDownload)
		{
			m_sURL = sUrl;
			if (bStartDownload)
			{
				m_pWWW = new WWW(sUrl);
			}
			else
			{
				m_bLoaded = true;
			}
		}

		public void AddObjectToLoad(IObjectToLoad pObject)
		{
			if (m_lObjects.Count == 0)
			{
				m_Type = pObject.GetType();
			}
			m_lObjects.Add(pObject);
			pObject.SetLoader(this);
			pObject.OnLoadStart();
		}

		public bool IsLoaded()
		{
			return m_bLoaded || (m_pWWW != null && m_pWWW.isDone);
		}

		/// <summary>
		/// The first object decides whether the result is kept in the cache.
		/// </summary>
		public bool UseCache()
		{
			return m_lObjects.Count > 0 && m_lObjects[0].bUseCache;
		}

		public string GetError()
		{
			if (m_sError == null && m_pWWW != null && m_pWWW.isDone && !string.IsNullOrEmpty(m_pWWW.error))
			{
				m_sError = m_pWWW.error;
			}
			return m_sError;
		}

		public bool HasError()
		{
			return GetError() != null;
		}

		public void CompleteLoad()
		{
			string sError = GetError();
			List<IObjectToLoad> lObjects = new List<IObjectToLoad>(m_lObjects);

			for (int i = 0; i < lObjects.Count; ++i)
			{
				if (sError != null)
				{
					lObjects[i].OnLoadError(sError);
					continue;
				}

				object pValue = lObjects[i].GetWWWValue(m_pWWW);
				if (i == 0)
				{
					m_pCacheValue = pValue;
				}
				lObjects[i].OnLoadDone(pValue);
			}
		}

		public object GetCacheValue()
		{
			return m_pCacheValue;
		}

		public void SetCacheValueForced(object pValue)
		{
			m_pCacheValue = pValue;
			m_bLoaded = true;
		}

		public IObjectToLoad GetFirstObject()
		{
			return m_lObjects.Count > 0 ? m_lObjects[0] : null;
		}

		public void ClearObjects()
		{
			m_lObjects.Clear();
		}

		/// <summary>
		/// Takes the object out of this download; with nobody left the download ends as canceled.
		/// </summary>
		public bool Remove(IObjectToLoad pObject)
		{
			if (!m_lObjects.Remove(pObject))
			{
				return false;
			}

			Cancel(pObject);
			if (m_lObjects.Count == 0)
			{
				m_sError = "Canceled";
				m_bLoaded = true;
			}
			return true;
		}

		public void CancelAll()
		{
			for (int i = 0; i < m_lObjects.Count; ++i)
			{
				Cancel(m_lObjects[i]);
			}
			m_lObjects.Clear();
			m_sError = "Canceled";
			m_bLoaded = true;
		}

		private static void Cancel(IObjectToLoad pObject)
		{
			if (pObject is ObjectToDownloadBase)
			{
				((ObjectToDownloadBase)pObject).OnLoadCanceled();
			}
		}
	}
}
