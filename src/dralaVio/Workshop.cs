using UnityEngine;
using branoren;

namespace dralaVio
{
	/// <summary>
	/// The controller of the "Workshop" scene: it builds the vehicle in the matrix from the parts of the
	/// inventory (SpareManager) and saves the build to the current slot (SlotManager) after every change.
	/// </summary>
	public class Workshop : MonoBehaviour
	{
		//--------------------------------------------------------------------------
		//  PUBLIC CONSTANTS
		//--------------------------------------------------------------------------
		/// <summary>
		/// The edge of one matrix cell (Matrix gizmos draw 0.5 cells from the matrix origin).
		/// </summary>
		public const float CellSize = 0.5f;

		//--------------------------------------------------------------------------
		//  PUBLIC VARIABLES
		//--------------------------------------------------------------------------
		/// <summary>
		/// The workshop's UI: palettes, tool box and panels.
		/// </summary>
		public WorkshopMenu menu;
		/// <summary>
		/// The grid the vehicle is built in. Keep it unrotated and unscaled: touchObject finds cells from world positions.
		/// </summary>
		public Matrix matrix;

		//--------------------------------------------------------------------------
		//  PUBLIC CLASS METHODS
		//--------------------------------------------------------------------------
		/// <summary>
		/// The centre of the cell (x, y, z), local to the matrix.
		/// </summary>
		public static Vector3 getCellPosition(int x, int y, int z)
		{
			return new Vector3(x, y, z) * CellSize + Vector3.one * (CellSize * 0.5f);
		}

		//--------------------------------------------------------------------------
		//  PUBLIC METHODS
		//--------------------------------------------------------------------------
		/// <summary>
		/// A tap on target (a part, or the base under an empty matrix) at its face with the given normal.
		/// With a palette part selected, one of it goes into the cell next to that face; with "Remove", the touched part goes back to the inventory.
		/// </summary>
		public void touchObject(Transform target, Vector3 hitNormal)
		{
			string itemId = menu.activeItem;

			if (itemId == "Remove")
			{
				if (target.parent != matrix.transform || target.GetComponent<Spare>() == null)
				{
					Console.trace("Workshop::touchObject(): " + target.name + " is not a part of the build");
					return;
				}
				string name = target.name;
				matrix.removeItem(target);
				SpareManager.instance.addSpare(name, 1);

				Console.trace("Workshop::touchObject(): removed " + name);
			}
			else
			{
				if (SpareManager.instance.getSpareCount(itemId) <= 0)
				{
					Console.trace("Workshop::touchObject(): no " + itemId + " left");
					return;
				}

				Vector3 position = target.position - matrix.transform.position + hitNormal * CellSize;
				int x = Mathf.RoundToInt(position.x / CellSize - 0.5f);
				int y = Mathf.RoundToInt(position.y / CellSize - 0.5f);
				int z = Mathf.RoundToInt(position.z / CellSize - 0.5f);
				if (x < 0 || x >= Matrix.XDimension || y < 0 || y >= Matrix.YDimension || z < 0 || z >= Matrix.ZDimension)
				{
					Console.trace("Workshop::touchObject(): cell " + x + "," + y + "," + z + " is outside the matrix");
					return;
				}

				Spare.ItemType type = menu.activeItemType;
				if (!ObjectPool.hasInstance(itemId))
				{
					ObjectPool.poolInstanceFromResourses("Palette/" + type + "/" + itemId, 1);
				}
				GameObject go = ObjectPool.getInstance(itemId, true);
				// A suspension turns its axle (up) along the face it is put on.
				go.transform.rotation = type == Spare.ItemType.Suspension ? Quaternion.FromToRotation(Vector3.up, hitNormal) : Quaternion.identity;
				matrix.addItem(go.transform, type, getCellPosition(x, y, z));
				SpareManager.instance.addSpare(itemId, -1);

				Console.trace("Workshop::touchObject(): added " + itemId + " at " + x + "," + y + "," + z);
			}

			saveDocument();
			menu.invalidatePalettes();
		}

		/// <summary>
		/// Undoes the last placement (Spare.OnTriggerEnter: the new part overlaps another) and gives the part back.
		/// </summary>
		public void removeItemLast()
		{
			string name = matrix.removeItemLast();
			if (name == string.Empty)
			{
				return;
			}
			SpareManager.instance.addSpare(name, 1);

			Console.trace("Workshop::removeItemLast(): " + name);

			saveDocument();
			menu.invalidatePalettes();
		}

		/// <summary>
		/// Saves the build to the current slot, and the inventory.
		/// </summary>
		public void saveDocument()
		{
			SlotManager.instance.slotBlueprint = matrix.toJsonString();
			SlotManager.instance.flush();
			SpareManager.instance.flush();
		}

		//--------------------------------------------------------------------------
		//  GETTER / SETTER
		//--------------------------------------------------------------------------
		public static Workshop instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// True from the moment the slot's build is in the matrix until the scene ends.
		/// </summary>
		public static bool isInitialized
		{
			get { return _isInitialized; }
		}

		//--------------------------------------------------------------------------
		//  OVERRIDEN METHODS
		//--------------------------------------------------------------------------
		public void Awake()
		{
			_instance = this;

			if (!SpareManager.instance.isInitialized)
			{
				SpareManager.instance.init();
			}
		}

		public void Start()
		{
			string blueprint = SlotManager.instance.slotBlueprint;
			// An emptied build is saved with no parts, which Matrix.fromJsonString refuses.
			if (blueprint != string.Empty && JsonUtility.FromJson<DocumentSerializer>(blueprint).particles.Length > 0)
			{
				matrix.fromJsonString(blueprint);
			}

			Console.trace("Workshop::Start(): slot " + SlotManager.instance.index + ", " + matrix.count + " parts");

			_isInitialized = true;
		}

		public void Update()
		{
			Panel.invalidateInputAction();
		}

		public void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				SpareManager.instance.flush();
			}
		}

		public void OnDestroy()
		{
			SpareManager.instance.flush();

			if (_instance == this)
			{
				_instance = null;
				_isInitialized = false;
			}
		}

		//--------------------------------------------------------------------------
		//  PRIVATE CLASS VARIABLES
		//--------------------------------------------------------------------------
		private static Workshop _instance = null;
		private static bool _isInitialized = false;
	}
}
