using System.Collections.Generic;
using UnityEngine;

namespace dralaVio
{
	/// <summary>
	/// The saved builds. Slot <c>index</c> is kept in the store "workshop" as "Slot_" + index (PlayerPrefs
	/// key "workshop.Slot_" + index) as Matrix.toJsonString writes it; galveLix.SlotVehicleController reads
	/// the same key, so slot 1 drives in the race as "Slot_1".
	/// </summary>
	public class SlotManager : branoren.SharedObject
	{
		private const string SlotKeyPrefix = "Slot_";

		private static SlotManager _instance = null;

		public static SlotManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SlotManager();
				}
				return _instance;
			}
		}

		private SlotManager() : base("workshop")
		{
		}

		/// <summary>
		/// The current slot.
		/// </summary>
		public int index = 1;

		// Builds set since the last flush, by slot index.
		private Dictionary<int, string> _changes = new Dictionary<int, string>();

		/// <summary>
		/// The current slot's build (JSON of Matrix.toJsonString); empty when the slot was never saved.
		/// Setting it takes effect in storage on flush.
		/// </summary>
		public string slotBlueprint
		{
			get
			{
				string blueprint;
				if (_changes.TryGetValue(index, out blueprint))
				{
					return blueprint;
				}
				return getString(SlotKeyPrefix + index, string.Empty);
			}
			set
			{
				_changes[index] = value;
			}
		}

		/// <summary>
		/// Puts the default build into the current slot.
		/// </summary>
		public void initDefaults()
		{
			slotBlueprint = createDefaultBlueprint();
		}

		public void flush()
		{
			foreach (KeyValuePair<int, string> pair in _changes)
			{
				setString(SlotKeyPrefix + pair.Key, pair.Value);
			}
			_changes.Clear();
		}

		/// <summary>
		/// The default build: a red chassis of 3 x 6 cubes, a wheel on each side at the front and the
		/// back, the FormulaOne driver on top. Positions are cell centres of the matrix grid.
		/// </summary>
		private static string createDefaultBlueprint()
		{
			List<ParticleSerializer> particles = new List<ParticleSerializer>();

			for (int x = 3; x <= 5; x++)
			{
				for (int z = 2; z <= 7; z++)
				{
					particles.Add(new ParticleSerializer("Red", Spare.ItemType.Cube, Workshop.getCellPosition(x, 1, z), Quaternion.identity));
				}
			}

			Quaternion left = Quaternion.FromToRotation(Vector3.up, Vector3.left);
			Quaternion right = Quaternion.FromToRotation(Vector3.up, Vector3.right);
			particles.Add(new ParticleSerializer("Wheel", Spare.ItemType.Suspension, Workshop.getCellPosition(2, 1, 2), left));
			particles.Add(new ParticleSerializer("Wheel", Spare.ItemType.Suspension, Workshop.getCellPosition(2, 1, 7), left));
			particles.Add(new ParticleSerializer("Wheel", Spare.ItemType.Suspension, Workshop.getCellPosition(6, 1, 2), right));
			particles.Add(new ParticleSerializer("Wheel", Spare.ItemType.Suspension, Workshop.getCellPosition(6, 1, 7), right));

			particles.Add(new ParticleSerializer("FormulaOneAvatar", Spare.ItemType.Avatar, Workshop.getCellPosition(4, 2, 4), Quaternion.identity));

			DocumentSerializer document = new DocumentSerializer("Default", particles.Count);
			particles.CopyTo(document.particles);
			return JsonUtility.ToJson(document);
		}
	}
}
