using System;
using System.Collections.Generic;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// The game's texts by key for the current locale ("_en-us", "_de", ...). The table of a
	/// locale is the Resources text "Locale/strings" + locale: lines "key=value", "\n" in a value
	/// is a line break, lines starting with "#" are comments. A key missing from the table
	/// reads as the key itself.
	/// </summary>
	public static class LocaleManager
	{
		private static string _locale = "_en-us";
		private static Dictionary<string, string> _strings;

		/// <summary>Setting another locale loads its table.</summary>
		public static string locale {
			get { return _locale; }
			set {
				_locale = value;
				load();
			}
		}

		public static string getString(string key)
		{
			if (_strings == null) {
				load();
			}

			string value;
			if (_strings.TryGetValue(key, out value)) {
				return value;
			}
			return key;
		}

		private static void load()
		{
			_strings = new Dictionary<string, string>();

			TextAsset textAsset = Resources.Load<TextAsset>("Locale/strings" + _locale);
			if (textAsset == null) {
				Console.warning("LocaleManager: no table Locale/strings" + _locale);
				return;
			}

			string[] lines = textAsset.text.TrimStart('\uFEFF').Split('\n');
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i].TrimEnd('\r');
				if (line.Length == 0 || line[0] == '#') {
					continue;
				}

				int index = line.IndexOf('=');
				if (index <= 0) {
					continue;
				}

				string key = line.Substring(0, index).Trim();
				_strings[key] = line.Substring(index + 1).Replace("\\n", "\n");
			}
		}
	}
}
