using System;
using System.Collections.Generic;

/// <summary>
/// An on-screen watch list of named debug values (global namespace: callers in galveLix and
/// dralaVio share no other). Values are kept only while DEBUG is true; nothing is drawn by the
/// engine stand-in.
/// </summary>
public static class Stats
{
	public static bool DEBUG = true;

	private static Dictionary<string, string> _values = new Dictionary<string, string>();

	public static void setValue(string key, object value)
	{
		if (!DEBUG) {
			return;
		}
		_values[key] = value == null ? "null" : value.ToString();
	}
}
