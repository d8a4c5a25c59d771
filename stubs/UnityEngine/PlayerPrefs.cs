// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value store kept in <Application.persistentDataPath>/PlayerPrefs.json.
// Loaded lazily, reloaded whenever persistentDataPath changes (tests switch folders), written through on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in one JSON file in the persistent data folder, where Unity uses a platform
		/// store such as the Windows registry.
		/// </summary>
		private const string FileName = "PlayerPrefs.json";
		private static string _folder;
		private static Dictionary<string, int> _ints = new Dictionary<string, int>();
		private static Dictionary<string, float> _floats = new Dictionary<string, float>();
		private static Dictionary<string, string> _strings = new Dictionary<string, string>();

		public static bool HasKey(string key)
		{
			Load();
			return _ints.ContainsKey(key) || _floats.ContainsKey(key) || _strings.ContainsKey(key);
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			Load();
			int value;
			return _ints.TryGetValue(key, out value) ? value : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			Load();
			float value;
			return _floats.TryGetValue(key, out value) ? value : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			Load();
			string value;
			return _strings.TryGetValue(key, out value) ? value : defaultValue;
		}
		/// <summary>
		/// Every setter and DeleteKey writes the file at once; Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Remove(key);
			_ints[key] = value;
			Save();
		}
		public static void SetFloat(string key, float value)
		{
			Remove(key);
			_floats[key] = value;
			Save();
		}
		public static void SetString(string key, string value)
		{
			Remove(key);
			_strings[key] = value ?? "";
			Save();
		}
		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}
		public static void Save()
		{
			Load();
			Directory.CreateDirectory(_folder);
			using (FileStream stream = File.Create(Path.Combine(_folder, FileName)))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				writer.WriteStartObject();
				writer.WriteStartObject("int");
				foreach (KeyValuePair<string, int> pair in _ints) writer.WriteNumber(pair.Key, pair.Value);
				writer.WriteEndObject();
				writer.WriteStartObject("float");
				foreach (KeyValuePair<string, float> pair in _floats) writer.WriteNumber(pair.Key, pair.Value);
				writer.WriteEndObject();
				writer.WriteStartObject("string");
				foreach (KeyValuePair<string, string> pair in _strings) writer.WriteString(pair.Key, pair.Value);
				writer.WriteEndObject();
				writer.WriteEndObject();
			}
		}

		private static void Remove(string key)
		{
			Load();
			_ints.Remove(key);
			_floats.Remove(key);
			_strings.Remove(key);
		}
		private static void Load()
		{
			string folder = Application.persistentDataPath;
			if (folder == _folder) return;
			_folder = folder;
			_ints.Clear();
			_floats.Clear();
			_strings.Clear();
			string path = Path.Combine(folder, FileName);
			if (!File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement section;
				if (doc.RootElement.TryGetProperty("int", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject()) _ints[p.Name] = p.Value.GetInt32();
				}
				if (doc.RootElement.TryGetProperty("float", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject()) _floats[p.Name] = p.Value.GetSingle();
				}
				if (doc.RootElement.TryGetProperty("string", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject()) _strings[p.Name] = p.Value.GetString();
				}
			}
		}
	}
}
