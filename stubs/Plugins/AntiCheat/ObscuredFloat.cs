// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): a float kept as its bits
// XORed with a key of its own, so its plain value is nowhere in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat
	{
		private int m_iKey;
		private int m_iHiddenValue;

		private ObscuredFloat(float fValue)
		{
			m_iKey = Random.Shared.Next(1, int.MaxValue);
			m_iHiddenValue = BitConverter.SingleToInt32Bits(fValue) ^ m_iKey;
		}

		private float GetDecrypted()
		{
			return BitConverter.Int32BitsToSingle(m_iHiddenValue ^ m_iKey);
		}

		public static implicit operator ObscuredFloat(float fValue)
		{
			return new ObscuredFloat(fValue);
		}

		public static implicit operator float(ObscuredFloat pValue)
		{
			return pValue.GetDecrypted();
		}

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}
	}
}
