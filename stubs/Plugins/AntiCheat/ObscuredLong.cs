// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): a long kept XORed with a
// key of its own, beside a plain decoy copy that a memory scanner would find. When a read finds the
// decoy changed (EditMemory stands for a memory editor), onCheatingDetected fires, once per value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredLong
	{
		public static Action onCheatingDetected;

		private long m_iKey;
		private long m_iHiddenValue;
		private long m_iFakeValue;
		private bool m_bInited;

		private ObscuredLong(long iValue)
		{
			m_iKey = Random.Shared.NextInt64(1, long.MaxValue);
			m_iHiddenValue = iValue ^ m_iKey;
			m_iFakeValue = iValue;
			m_bInited = true;
		}

		/// <summary>
		/// Writes iValue over the plain copy only, as a memory editor would; the next read reports it.
		/// </summary>
		public void EditMemory(long iValue)
		{
			m_iFakeValue = iValue;
		}

		private long GetDecrypted()
		{
			return ObscuredDecoy<long>.Decrypt(m_iHiddenValue, m_iKey, m_iFakeValue, m_bInited, onCheatingDetected);
		}

		public static implicit operator ObscuredLong(long iValue)
		{
			return new ObscuredLong(iValue);
		}

		public static implicit operator long(ObscuredLong pValue)
		{
			return pValue.GetDecrypted();
		}

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}
	}
}
