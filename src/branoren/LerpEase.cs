using System;

namespace branoren
{
	/// <summary>
	/// Easing curves on t in [0, 1]; each is exactly 0 at 0 and 1 at 1 (callers compare the ends).
	/// </summary>
	public static class LerpEase
	{
		private const float BACK = 1.70158f;

		/// <summary>Overshoots past 1 and settles back (Penner's back-out).</summary>
		public static float easeOutBack(float t)
		{
			if (t <= 0f) {
				return 0f;
			}
			if (t >= 1f) {
				return 1f;
			}
			t -= 1f;
			return t * t * ((BACK + 1f) * t + BACK) + 1f;
		}

		/// <summary>Slow start, slow end (quadratic in-out).</summary>
		public static float easeInOut(float t)
		{
			if (t <= 0f) {
				return 0f;
			}
			if (t >= 1f) {
				return 1f;
			}
			if (t < 0.5f) {
				return 2f * t * t;
			}
			return -1f + (4f - 2f * t) * t;
		}
	}
}
