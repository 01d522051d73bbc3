// Stand-in for UnityEngine's Random: static xorshift128 generator, seedable through InitState.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State s_State;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			s_State.s0 = (uint)seed;
			s_State.s1 = s_State.s0 * 1812433253u + 1u;
			s_State.s2 = s_State.s1 * 1812433253u + 1u;
			s_State.s3 = s_State.s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_State.s0 ^ (s_State.s0 << 11);
			s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
			s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
			return s_State.s3;
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

		// min included, max excluded; min when they are equal; (max, min] when max < min, as Unity.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
			if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(Next() % (ulong)((long)minInclusive - maxExclusive)));
			return minInclusive;
		}
	}
}
