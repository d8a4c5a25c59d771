// Stand-in for Unity's UnityEngine.Resources and TextAsset: assets the host registered by path (StandIn.RegisterResource), and
// text files read from StandIn.ResourcesFolder (path + .txt/.json/.bytes/.xml/.csv).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Only these five extensions are read as text files here; Unity also imports other text
		/// files, such as .html, .htm and .yaml, as TextAssets.
		/// </summary>
		private static readonly string[] _textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Engine.GetResource(path);
			if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return LoadText(path);
			return null;
		}

		// every registered asset of type T under the folder (registration order), then text files there
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string folder = path.TrimEnd('/');
			foreach (KeyValuePair<string, Object> pair in Engine.Resources())
			{
				if (pair.Key.StartsWith(folder + "/", StringComparison.Ordinal) && pair.Value is T) list.Add((T)pair.Value);
			}
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = Path.Combine(StandIn.ResourcesFolder, folder);
				if (Directory.Exists(dir))
				{
					string[] files = Directory.GetFiles(dir);
					Array.Sort(files, StringComparer.Ordinal);
					foreach (string file in files)
					{
						if (Array.IndexOf(_textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) continue;
						TextAsset t = LoadText(folder + "/" + Path.GetFileNameWithoutExtension(file));
						if (t != null) list.Add((T)(Object)t);
					}
				}
			}
			return list.ToArray();
		}

		private static TextAsset LoadText(string path)
		{
			foreach (string ext in _textExtensions)
			{
				string file = Path.Combine(StandIn.ResourcesFolder, path + ext);
				if (File.Exists(file))
				{
					TextAsset t = new TextAsset(File.ReadAllBytes(file));
					t.name = Path.GetFileNameWithoutExtension(file);
					return t;
				}
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		// UTF-8, without a byte-order mark
		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}
}
