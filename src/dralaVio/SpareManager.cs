using System.Collections.Generic;
using UnityEngine;

namespace dralaVio
{
	/// <summary>
	/// The player's inventory of vehicle parts (cube colours, suspensions, avatars: the ids the palettes
	/// offer), kept in the store "workshop" under "Spares" (PlayerPrefs key "workshop.Spares") as "id:count,id:count".
	/// </summary>
	public class SpareManager : branoren.SharedObject
	{
		private const string SparesKey = "Spares";

		private static SpareManager _instance = null;

		public static SpareManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SpareManager();
				}
				return _instance;
			}
		}

		private SpareManager() : base("workshop")
		{
		}

		public bool isInitialized = false;

		private Dictionary<string, int> _spares = new Dictionary<string, int>();

		/// <summary>
		/// Named packs handed out by the store (StorePanel.itemClick) and the free pack button.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, int>> _sparePacks = createSparePacks();

		private static Dictionary<string, Dictionary<string, int>> createSparePacks()
		{
			Dictionary<string, Dictionary<string, int>> packs = new Dictionary<string, Dictionary<string, int>>();

			// sparePack_1: four cubes of every colour.
			Dictionary<string, int> pack = new Dictionary<string, int>();
			foreach (string id in CubePalette.cubeItems)
				pack[id] = 4;
			packs["sparePack_1"] = pack;

			// sparePack_2: four cubes of every colour and four of each suspension.
			pack = new Dictionary<string, int>();
			foreach (string id in CubePalette.cubeItems)
				pack[id] = 4;
			foreach (string id in SparePalette.suspensionItems)
				pack[id] = 4;
			packs["sparePack_2"] = pack;

			// sparePack_3: ten cubes of every colour, eight of each suspension and one of every avatar.
			pack = new Dictionary<string, int>();
			foreach (string id in CubePalette.cubeItems)
				pack[id] = 10;
			foreach (string id in SparePalette.suspensionItems)
				pack[id] = 8;
			foreach (string id in SparePalette.avatarItems)
				pack[id] = 1;
			packs["sparePack_3"] = pack;

			return packs;
		}

		//--------------------------------------------------------------------------
		//  PUBLIC METHODS
		//--------------------------------------------------------------------------
		/// <summary>
		/// Restores the saved inventory.
		/// </summary>
		public void init()
		{
			_spares.Clear();

			string data = getString(SparesKey, string.Empty);
			if (data != string.Empty)
			{
				foreach (string pair in data.Split(','))
				{
					string[] parts = pair.Split(':');
					_spares[parts[0]] = int.Parse(parts[1]);
				}
			}

			isInitialized = true;

			Console.trace("SpareManager::init(): " + data);
		}

		/// <summary>
		/// The first start's inventory: enough for a few changes to the default build.
		/// </summary>
		public void initDefaults()
		{
			_spares.Clear();

			foreach (string id in CubePalette.cubeItems)
				_spares[id] = 2;
			_spares["Red"] = 8;
			_spares["Black"] = 8;
			_spares["Wheel"] = 4;
			_spares["FormulaOneAvatar"] = 1;

			isInitialized = true;
		}

		/// <summary>
		/// Saves the inventory. Does nothing before init/initDefaults, so an empty inventory never overwrites the saved one.
		/// </summary>
		public void flush()
		{
			if (!isInitialized)
			{
				return;
			}

			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, int> pair in _spares)
			{
				if (pair.Value > 0)
					pairs.Add(pair.Key + ":" + pair.Value);
			}
			setString(SparesKey, string.Join(",", pairs.ToArray()));
		}

		/// <summary>
		/// Adds count parts (a negative count uses them up; the count never falls below zero).
		/// </summary>
		public void addSpare(string itemId, int count)
		{
			_spares[itemId] = Mathf.Max(0, getSpareCount(itemId) + count);
		}

		public int getSpareCount(string itemId)
		{
			int count;
			if (_spares.TryGetValue(itemId, out count))
			{
				return count;
			}
			return 0;
		}

		public void addSparePack(string packId)
		{
			Dictionary<string, int> pack = getSparePack(packId);
			foreach (KeyValuePair<string, int> pair in pack)
			{
				addSpare(pair.Key, pair.Value);
			}
			flush();

			Console.trace("SpareManager::addSparePack(): " + packId + ", " + pack.Count + " kinds");
		}

		/// <summary>
		/// The contents of a pack (part id to count); empty for an unknown pack.
		/// </summary>
		public Dictionary<string, int> getSparePack(string packId)
		{
			Dictionary<string, int> pack;
			if (_sparePacks.TryGetValue(packId, out pack))
			{
				return new Dictionary<string, int>(pack);
			}
			Console.warning("SpareManager::getSparePack(): unknown pack " + packId);
			return new Dictionary<string, int>();
		}
	}
}
