using System.Collections.Generic;

namespace Solmevio.Utils.Collections
{
	/// <summary>
	/// Cache of values per key (e.g. a server action) and signature (the signed request data), so
	/// the same call with the same data can be answered again without asking the server. Keys on
	/// the ignore list are never cached, and calling one of them empties the whole cache (they
	/// change the data the other answers came from).
	/// </summary>
	public class RenrenorCachedSignedTypeManager<T> : IRenrenorCachedSignedString<T>
	{
		private Dictionary<string, Dictionary<string, T>> m_dCache = new Dictionary<string, Dictionary<string, T>>();
		private HashSet<string> m_lIgnoreList = new HashSet<string>();

		public bool ClearCache()
		{
			bool bHadEntries = m_dCache.Count > 0;
			m_dCache.Clear();
			return bHadEntries;
		}

		public bool ClearCache(string sKey)
		{
			return sKey != null && m_dCache.Remove(sKey);
		}

		public void AddToIgnoreList(string sKey)
		{
			m_lIgnoreList.Add(sKey);
		}

		public void CheckClearCacheTriggers(string sKey)
		{
			if (sKey != null && m_lIgnoreList.Contains(sKey))
			{
				ClearCache();
			}
		}

		public bool CacheIt(string sKey, string sSig, T value)
		{
			// An unsigned request cannot be told apart from another call of the same key.
			if (sKey == null || string.IsNullOrEmpty(sSig) || m_lIgnoreList.Contains(sKey))
			{
				return false;
			}

			Dictionary<string, T> dEntries;
			if (!m_dCache.TryGetValue(sKey, out dEntries))
			{
				dEntries = new Dictionary<string, T>();
				m_dCache.Add(sKey, dEntries);
			}
			dEntries[sSig] = value;
			return true;
		}

		public bool IsCached(string sKey, string sSig)
		{
			T value;
			return TryGetValue(sKey, sSig, out value);
		}

		public bool TryGetValue(string sKey, string sSig, out T value)
		{
			value = default(T);
			Dictionary<string, T> dEntries;
			return sKey != null && sSig != null && m_dCache.TryGetValue(sKey, out dEntries) && dEntries.TryGetValue(sSig, out value);
		}
	}
}
