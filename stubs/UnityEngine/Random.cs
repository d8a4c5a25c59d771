// Stand-in for Unity's UnityEngine.Random: static pseudo-random source (Range int max exclusive, float inclusive).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int seed) { _random = new System.Random(seed); }

		// 0..1 inclusive
		public static float value { get { return _random.Next(0, 16777217) / 16777216f; } }

		// [min, max); min when equal; if min > max the range is (max, min]
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + (int)(_random.NextDouble() * ((long)max - min));
			return min - (int)(_random.NextDouble() * ((long)min - max));
		}
		// [min, max] inclusive
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					float sqr = v.sqrMagnitude;
					if (sqr > 1E-6f) return v / (float)Math.Sqrt(sqr);
				}
			}
		}
	}
}
