using System;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// A persistent key/value store after Flash's SharedObject, kept in PlayerPrefs (written
	/// through on every set). A named store prefixes its keys with "name.": the store "workshop"
	/// keeps "Slot_1" as "workshop.Slot_1". The unnamed store (SettingManager) keeps keys as they are.
	/// Bools are kept as ints 1/0.
	/// </summary>
	public class SharedObject
	{
		private string _name;

		public SharedObject() : this(string.Empty)
		{
		}

		public SharedObject(string name)
		{
			_name = name ?? string.Empty;
		}

		public string name {
			get { return _name; }
		}

		/// <summary>The PlayerPrefs key of a key of this store.</summary>
		protected string getPrefsKey(string key)
		{
			return _name == string.Empty ? key : _name + "." + key;
		}

		public bool hasKey(string key)
		{
			return PlayerPrefs.HasKey(getPrefsKey(key));
		}

		public void deleteKey(string key)
		{
			PlayerPrefs.DeleteKey(getPrefsKey(key));
		}

		public int getInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(getPrefsKey(key), defaultValue);
		}

		public bool getBool(string key, bool defaultValue = false)
		{
			return PlayerPrefs.GetInt(getPrefsKey(key), defaultValue ? 1 : 0) != 0;
		}

		public float getFloat(string key, float defaultValue = 0f)
		{
			return PlayerPrefs.GetFloat(getPrefsKey(key), defaultValue);
		}

		public string getString(string key, string defaultValue = "")
		{
			return PlayerPrefs.GetString(getPrefsKey(key), defaultValue);
		}

		public void setInt(string key, int value)
		{
			PlayerPrefs.SetInt(getPrefsKey(key), value);
		}

		public void setBool(string key, bool value)
		{
			PlayerPrefs.SetInt(getPrefsKey(key), value ? 1 : 0);
		}

		public void setFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(getPrefsKey(key), value);
		}

		public void setString(string key, string value)
		{
			PlayerPrefs.SetString(getPrefsKey(key), value);
		}
	}
}
