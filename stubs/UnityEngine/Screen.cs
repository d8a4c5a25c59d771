// Stand-in for Unity's UnityEngine.Screen (size as the host sets it; orientation follows the size unless set) and the
// ScreenOrientation enum.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		internal static int _width = 1280, _height = 720;
		private static ScreenOrientation _orientation = ScreenOrientation.Unknown;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static ScreenOrientation orientation
		{
			get
			{
				if (_orientation != ScreenOrientation.Unknown && _orientation != ScreenOrientation.AutoRotation) return _orientation;
				return _width >= _height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			}
			set { _orientation = value; }
		}

		internal static void Set(int width, int height)
		{
			_width = width;
			_height = height;
			_orientation = ScreenOrientation.Unknown;
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}
