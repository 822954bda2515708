// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): a string kept as its
// characters XORed with a key of its own. A null string converts to a null ObscuredString and back.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		private readonly char m_cKey;
		private readonly char[] m_vHiddenValue;

		private ObscuredString(string sValue)
		{
			m_cKey = (char)Random.Shared.Next(1, char.MaxValue);
			m_vHiddenValue = new char[sValue.Length];
			for (int i = 0; i < sValue.Length; i++)
			{
				m_vHiddenValue[i] = (char)(sValue[i] ^ m_cKey);
			}
		}

		private string GetDecrypted()
		{
			char[] vValue = new char[m_vHiddenValue.Length];
			for (int i = 0; i < vValue.Length; i++)
			{
				vValue[i] = (char)(m_vHiddenValue[i] ^ m_cKey);
			}
			return new string(vValue);
		}

		public static implicit operator ObscuredString(string sValue)
		{
			return sValue == null ? null : new ObscuredString(sValue);
		}

		public static implicit operator string(ObscuredString pValue)
		{
			return pValue is null ? null : pValue.GetDecrypted();
		}

		public override string ToString()
		{
			return GetDecrypted();
		}
	}
}
