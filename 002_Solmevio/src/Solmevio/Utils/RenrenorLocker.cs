using System.Collections.Generic;

namespace Solmevio.Utils
{
	/// <summary>
	/// Counts locks per key; a lock without a key uses the empty key. Locked while any count is above
	/// zero.
	/// </summary>
	public class RenrenorLocker
	{
		protected Dictionary<string, int> m_dLocks = new Dictionary<string, int>();

		public void Lock()
		{
			Lock(string.Empty);
		}

		public void Lock(string sKey)
		{
			int iCount;
			m_dLocks.TryGetValue(sKey ?? string.Empty, out iCount);
			m_dLocks[sKey ?? string.Empty] = iCount + 1;
		}

		public void Unlock()
		{
			Unlock(string.Empty, false);
		}

		/// <summary>
		/// Takes one lock of the key away, or every lock of it when bUnlockAll is set. Unlocking a
		/// free key does nothing.
		/// </summary>
		public void Unlock(string sKey, bool bUnlockAll = false)
		{
			sKey = sKey ?? string.Empty;
			int iCount;
			if (m_dLocks.TryGetValue(sKey, out iCount))
			{
				if (bUnlockAll || iCount <= 1)
				{
					m_dLocks.Remove(sKey);
				}
				else
				{
					m_dLocks[sKey] = iCount - 1;
				}
			}
		}

		public bool IsLocked()
		{
			return m_dLocks.Count > 0;
		}

		public bool IsLocked(string sKey)
		{
			return m_dLocks.ContainsKey(sKey ?? string.Empty);
		}

		public void Clear()
		{
			m_dLocks.Clear();
		}
	}
}
