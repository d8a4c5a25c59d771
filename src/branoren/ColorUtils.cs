using System;
using UnityEngine;

namespace branoren
{
	public static class ColorUtils
	{
		/// <summary>
		/// A colour from hue in degrees (any value, wrapped to 0..360), saturation and value in 0..1.
		/// </summary>
		public static Color HSVtoRGB(float hue, float saturation, float value)
		{
			hue = Mathf.Repeat(hue, 360f) / 60f;
			int sector = Mathf.FloorToInt(hue) % 6;
			float f = hue - Mathf.Floor(hue);

			float p = value * (1f - saturation);
			float q = value * (1f - saturation * f);
			float t = value * (1f - saturation * (1f - f));

			switch (sector) {
				case 0: return new Color(value, t, p);
				case 1: return new Color(q, value, p);
				case 2: return new Color(p, value, t);
				case 3: return new Color(p, q, value);
				case 4: return new Color(t, p, value);
				default: return new Color(value, p, q);
			}
		}
	}
}
