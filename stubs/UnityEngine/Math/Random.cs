// Stand-in for the Unity engine: UnityEngine.Random (xorshift128 generator; int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static uint s_uX, s_uY, s_uZ, s_uW;

		static Random()
		{
			// Like the player, start from an unpredictable seed; InitState makes a run repeatable.
			InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
		}

		public static void InitState(int seed)
		{
			s_uX = (uint)seed;
			s_uY = s_uX * 1812433253u + 1u;
			s_uZ = s_uY * 1812433253u + 1u;
			s_uW = s_uZ * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = s_uX ^ (s_uX << 11);
			s_uX = s_uY;
			s_uY = s_uZ;
			s_uZ = s_uW;
			s_uW = s_uW ^ (s_uW >> 19) ^ t ^ (t >> 8);
			return s_uW;
		}

		// 0..1 inclusive of both ends.
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return min + (int)(Next() % (uint)(max - min));
			}
			if (min > max)
			{
				return min - (int)(Next() % (uint)(min - max));
			}
			return min;
		}
	}
}
