// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): an int kept XORed with a
// key of its own, beside a plain decoy copy that a memory scanner would find. When a read finds the
// decoy changed (EditMemory stands for a memory editor), onCheatingDetected fires, once per value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		public static Action onCheatingDetected;

		private int m_iKey;
		private int m_iHiddenValue;
		private int m_iFakeValue;
		private bool m_bInited;

		private ObscuredInt(int iValue)
		{
			m_iKey = Random.Shared.Next(1, int.MaxValue);
			m_iHiddenValue = iValue ^ m_iKey;
			m_iFakeValue = iValue;
			m_bInited = true;
		}

		/// <summary>
		/// Writes iValue over the plain copy only, as a memory editor would; the next read reports it.
		/// </summary>
		public void EditMemory(int iValue)
		{
			m_iFakeValue = iValue;
		}

		private int GetDecrypted()
		{
			return ObscuredDecoy<int>.Decrypt(m_iHiddenValue, m_iKey, m_iFakeValue, m_bInited, onCheatingDetected);
		}

		public static implicit operator ObscuredInt(int iValue)
		{
			return new ObscuredInt(iValue);
		}

		public static implicit operator int(ObscuredInt pValue)
		{
			return pValue.GetDecrypted();
		}

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}
	}
}
