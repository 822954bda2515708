using System;

namespace Solmevio.Utils
{
	public static partial class UnityPrefs
	{
		/// <summary>
		/// Named cooldowns kept in PlayerPrefs as the UTC tick of the last SetCooldown.
		/// </summary>
		public static class CooldownPrefs
		{
			private const string KEY_PREFIX = "CooldownPrefs.";

			/// <summary>
			/// True while fewer than iSeconds have passed since SetCooldown(sKey); a key never set is
			/// not in cooldown.
			/// </summary>
			public static bool IsInCooldown(string sKey, int iSeconds)
			{
				long iLastTick = PlayerPrefsX.GetLong(KEY_PREFIX + sKey);
				if (iLastTick <= 0)
				{
					return false;
				}
				long iElapsed = DateTime.UtcNow.Ticks - iLastTick;
				return iElapsed >= 0 && iElapsed < iSeconds * TimeSpan.TicksPerSecond;
			}

			public static void SetCooldown(string sKey)
			{
				PlayerPrefsX.SetLong(KEY_PREFIX + sKey, DateTime.UtcNow.Ticks);
			}
		}
	}
}
