// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): the read shared by
// ObscuredInt and ObscuredLong, which keep their value XORed with a key beside a plain decoy copy.
// A read that finds the decoy changed reports it through the type's onCheatingDetected, once per
// key (each T keeps its own keys).
using System;
using System.Collections.Generic;
using System.Numerics;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class ObscuredDecoy<T> where T : IBinaryInteger<T>
	{
		private static readonly HashSet<T> s_vReportedKeys = new HashSet<T>();

		public static T Decrypt(T hiddenValue, T key, T fakeValue, bool bInited, Action onCheatingDetected)
		{
			T value = hiddenValue ^ key;
			if (bInited && value != fakeValue)
			{
				bool bFirst;
				lock (s_vReportedKeys)
				{
					bFirst = s_vReportedKeys.Add(key);
				}
				if (bFirst && onCheatingDetected != null)
				{
					onCheatingDetected();
				}
			}
			return value;
		}
	}
}
