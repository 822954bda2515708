// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): a bool kept as a number
// XORed with a key of its own, so its plain value is nowhere in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool
	{
		private int m_iKey;
		private int m_iHiddenValue;

		private ObscuredBool(bool bValue)
		{
			m_iKey = Random.Shared.Next(1, int.MaxValue);
			m_iHiddenValue = (bValue ? 1 : 0) ^ m_iKey;
		}

		private bool GetDecrypted()
		{
			// A default value has key and hidden value 0: false.
			return (m_iHiddenValue ^ m_iKey) != 0;
		}

		public static implicit operator ObscuredBool(bool bValue)
		{
			return new ObscuredBool(bValue);
		}

		public static implicit operator bool(ObscuredBool pValue)
		{
			return pValue.GetDecrypted();
		}

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}
	}
}
