using System;
using System.Globalization;

namespace branoren
{
	/// <summary>
	/// Numbers as the game shows them (distances in km, speeds, cup counts): digits grouped by
	/// thousands with spaces, at most two decimals, no trailing zeros: 1234.5 is "1 234.5".
	/// </summary>
	public static class NumberFormatter
	{
		private static NumberFormatInfo _format = createFormat();

		private static NumberFormatInfo createFormat()
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			format.NumberGroupSeparator = " ";
			format.NumberDecimalSeparator = ".";
			return format;
		}

		public static string format(float value)
		{
			return value.ToString("#,0.##", _format);
		}
	}
}
