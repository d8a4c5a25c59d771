// Stand-in for Unity's UnityEngine.LayerMask: NameToLayer over the project's layer names (built-in ones plus "Trigger" = 8).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<int, string> _names = new Dictionary<int, string>
		{
			{ 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }, { 8, "Trigger" }
		};

		// -1 when the name is unknown
		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in _names)
			{
				if (pair.Value == layerName) return pair.Key;
			}
			return -1;
		}
	}
}
