// Stand-in for the Unity engine (UnityEngine.Random): a seedable pseudo-random source with Unity's Range rules.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		// Setting the seed restarts the sequence, so the same seed gives the same numbers.
		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		// In [0, 1], both ends included.
		public static float value { get { return (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000); } }

		// Float: min and max included. Int: min included, max excluded (returns min when max <= min).
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
	}
}
