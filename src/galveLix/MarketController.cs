/*
 * Runs the market's vehicle carousel and its gift box. init must come first, because it builds the
 * inactive "Items" and "Gift" holders that open, close and Update all use. open picks the state
 * and then either centres the current vehicle or starts a gift countdown. Update counts that down,
 * reads the drag and eases the row toward the selection. When the countdown ends, openGiftBox
 * charges or pays cups and saves, then explodeGift (called directly, or later by the won vehicle's
 * renderer) shows the result and clears the busy flag; close stops all of it and pools any
 * leftover box pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using branoren;

namespace galveLix
{
	/// <summary>
	/// The market carousel behind MarketPanel, on GalveLix's "Market" child. It builds its own children:
	/// "Items" (one MarketVehicleRenderer per vehicle, side by side) and "Gift" (a MarketGiftRenderer and
	/// the MarketVehicleRenderer "GiftVehicle" that shows a won vehicle).
	/// States: 0 browses the vehicles; 1 opens a gift box with a vehicle not yet owned, for 100 cups;
	/// 2 opens a gift box of cups (the timed free gift, or the quest reward).
	/// Event "change" (data: vehicle name) is raised by init and places the player's car.
	/// </summary>
	public class MarketController : MonoBehaviourDispatcher
	{
		public const int STATE_VEHICLES = 0;
		public const int STATE_WIN_VEHICLE = 1;
		public const int STATE_CUPS = 2;

		public const int WIN_VEHICLE_PRICE = 100;
		/// <summary>
		/// World units between neighbouring items: item i sits at x = i * 4, so moving the "Items"
		/// holder to -index * 4 centres that item (index 3 gives -12).
		/// </summary>
		public const float ITEM_SPACING = 4f;

		// Seconds the closed gift box shows before it opens.
		private const float GIFT_OPEN_DELAY = 1f;

		// FormulaOne and Slot_1 (the workshop build) are owned from the start, SlotDice is a random owned
		// vehicle; the rest are the products StoreKitDecorator.initialize declares.
		private static readonly string[] _vehicleNames = new string[] {
			"FormulaOne", "Slot_1", "SlotDice",
			"BabyCar", "BathroomDuck", "Bobsleigh", "BugCar", "Buggy", "Bus", "Carriage", "Cart", "Chopper",
			"DriverlessCar", "FlyingSaucer", "FormulaRetro", "FormulaTwo", "GarbageTruck", "Handcart", "Harvester",
			"Lorry", "MoonBuggy", "MoonRover", "Motorcycle", "Police", "RomanticJacuzzy", "Sidecar", "SnowScooter",
			"Tractor", "TrojanHorse", "Truck", "Wrecker", "Yacht"
		};

		private Transform _itemsTransform;
		private Transform _giftTransform;
		/// <summary>
		/// Filled by init in the same order as _vehicleNames, so an index into this list is also an
		/// index into the names, which open relies on.
		/// </summary>
		private List<MarketVehicleRenderer> _items = new List<MarketVehicleRenderer>();
		private MarketGiftRenderer _giftItem;
		private MarketVehicleRenderer _giftVehicleItem;

		private int _state = STATE_VEHICLES;
		private int _selectedIndex = 0;
		/// <summary>
		/// Update does nothing while this is false; open sets it and close clears it.
		/// </summary>
		private bool _isOpened = false;
		/// <summary>
		/// True from openGift until explodeGift; close also clears it.
		/// </summary>
		private bool _isBusy = false;

		/// <summary>
		/// Below zero means no countdown is running. openGift sets it to delay + 1 s, and Update
		/// opens the box in the first frame it drops below zero again.
		/// </summary>
		private float _giftDelay = -1f;
		/// <summary>
		/// In the cups state, true takes the quest reward and false takes the timed free gift.
		/// </summary>
		private bool _isPlayerRewarded = false;
		/// <summary>
		/// Cups won in the cups state; set by openGiftBox and shown by explodeGift.
		/// </summary>
		private int _giftAmount = 0;

		private ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;
		/// <summary>
		/// Items that fit across the screen width; this sets pixelsPerItem and so how far a drag
		/// moves the row.
		/// </summary>
		private float _itemsPerScreen = 3f;
		/// <summary>
		/// Items kept active on each side of the selection: 2 in landscape (5 in all), 1 in
		/// portrait (3 in all).
		/// </summary>
		private int _visibleRange = 2;

		private bool _isDragging = false;
		private float _dragStartX = 0f;
		/// <summary>
		/// Pixels the pointer has moved since it went down; positive is to the right.
		/// </summary>
		private float _dragOffset = 0f;

		public int state
		{
			get { return _state; }
		}

		public bool isBusy
		{
			get { return _isBusy; }
		}

		public MarketItemRenderer selectedItem
		{
			// Outside state 0 this is the gift renderer, even before its box has opened.
			get
			{
				if (_state == STATE_VEHICLES)
				{
					return _items[_selectedIndex];
				}
				return _giftItem;
			}
		}

		private DescriptionLine descLine
		{
			get { return GalveLix.instance.mainMenu.marketPanel.descLine; }
		}

		// The market bar's workshop button edits the browsed vehicle: off while a gift is shown.
		private WorkshopButton workshopButton
		{
			get { return (GalveLix.instance.mainMenu.marketPanel.menuBar as MarketMenuBar).workshopButton; }
		}

		public void init(string vehicle)
		{
			Console.trace("MarketController::init(): " + vehicle);

			// Both holders start inactive (createChild), so nothing shows until open.
			_itemsTransform = createChild("Items");
			_giftTransform = createChild("Gift");

			for (int i = 0; i < _vehicleNames.Length; i++)
			{
				MarketVehicleRenderer item = createItem<MarketVehicleRenderer>(_itemsTransform, _vehicleNames[i]);
				item.init(i, _vehicleNames[i]);
				// For example "Bus", at index 8, sits at x = 32.
				item.transform.localPosition = new Vector3(i * ITEM_SPACING, 0f, 0f);
				// Read once here; updateVehicles refreshes it after a purchase or a win.
				item.isAvailable = isVehicleAvailable(_vehicleNames[i]);
				_items.Add(item);
			}

			_giftItem = createItem<MarketGiftRenderer>(_giftTransform, "GiftItem");
			_giftVehicleItem = createItem<MarketVehicleRenderer>(_giftTransform, "GiftVehicle");

			dispatchEvent(new CustomEvent("change", vehicle));
		}

		public void open(int state, float delay, bool isPlayerRewarded)
		{
			Console.trace("MarketController::open(): state=" + state + ", delay=" + delay + ", isPlayerRewarded=" + isPlayerRewarded);

			// A win needs at least 100 cups and at least one vehicle not yet owned; with 99 cups,
			// or with everything owned, the market just browses.
			if (state == STATE_WIN_VEHICLE && (SettingManager.instance.cups < WIN_VEHICLE_PRICE || getVehiclesToWin().Count == 0))
			{
				Console.warning("MarketController::open(): no vehicle to win, cups=" + SettingManager.instance.cups);
				state = STATE_VEHICLES;
			}

			// A negative state also means browsing.
			_state = state < 0 ? STATE_VEHICLES : state;
			_isOpened = true;
			_isDragging = false;

			_itemsTransform.gameObject.SetActive(_state == STATE_VEHICLES);
			_giftTransform.gameObject.SetActive(_state != STATE_VEHICLES);
			// The workshop edits the browsed vehicle, so it is off while a gift is shown.
			workshopButton.interactable = _state == STATE_VEHICLES;

			if (_state == STATE_VEHICLES)
			{
				// IndexOf gives -1 if the current vehicle is not in the list; select then clamps
				// it to 0, the first vehicle.
				int index = System.Array.IndexOf(_vehicleNames, SettingManager.instance.vehicle);
				select(index);
				// Snaps the row straight to the selection; Update then eases from here instead of
				// sliding in from an older place.
				_itemsTransform.localPosition = new Vector3(-_selectedIndex * ITEM_SPACING, 0f, 0f);
			}
			else
			{
				openGift(delay, isPlayerRewarded);
			}
		}

		public void close()
		{
			Console.trace("MarketController::close()");

			// Cups are only paid or charged in openGiftBox, so closing before the countdown ends
			// (reset below) leaves the cups unchanged.
			_isOpened = false;
			_isBusy = false;
			_isDragging = false;
			_giftDelay = -1f;

			// Gift box pieces still flying go back to the pool now.
			for (int i = _giftTransform.childCount - 1; i >= 0; i--)
			{
				// Walking from the last child down keeps the indices still to visit valid even
				// when pooling moves a child out. Only burst pieces carry GiftBoxRigidController,
				// so the gift renderers stay.
				Transform child = _giftTransform.GetChild(i);
				if (child.GetComponent<GiftBoxRigidController>() != null)
				{
					ObjectPool.poolInstance(child.gameObject);
				}
			}

			_itemsTransform.gameObject.SetActive(false);
			_giftTransform.gameObject.SetActive(false);
		}

		/// <summary>
		/// After a purchase: the bought vehicle shows as owned.
		/// </summary>
		public void updateVehicles(string productIdentifier)
		{
			// The identifier is only traced; every item re-reads whether it is owned.
			Console.trace("MarketController::updateVehicles(): " + productIdentifier);

			foreach (MarketVehicleRenderer item in _items)
			{
				item.isAvailable = isVehicleAvailable(item.vehicleName);
			}
		}

		public void changeOrientation(ScreenOrientation orientation)
		{
			// The same orientation again changes nothing.
			if (_orientation == orientation)
			{
				return;
			}
			_orientation = orientation;

			if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
			{
				_itemsPerScreen = 3f;
				_visibleRange = 2;
			}
			else
			{
				_itemsPerScreen = 1.5f;
				_visibleRange = 1;
			}

			// Visibility only matters while browsing; the next select recalculates it anyway.
			if (_isOpened && _state == STATE_VEHICLES)
			{
				updateVisibility();
			}
		}

		/// <summary>
		/// The gift box burst: called by the won vehicle's renderer with the box pieces (state 1), or from
		/// openGiftBox (state 2).
		/// </summary>
		public void explodeGift(GameObject giftBox)
		{
			Console.trace("MarketController::explodeGift(): " + giftBox.name);

			// Returns the closed box to the pool before the burst pieces fly.
			_giftItem.hideBox();

			giftBox.GetComponent<GiftBoxRigidController>().explode();

			GalveLix.instance.soundManager.giftOpen.Play();

			if (_state == STATE_CUPS)
			{
				// Replaces the box content with the cups model, showing _giftAmount.
				_giftItem.showCups(_giftAmount);

				descLine.text = "+" + _giftAmount;
				descLine.state = DescriptionLine.STATE_BACK;
			}
			else
			{
				// A won vehicle: its name from the locale table, with the start state of the line.
				descLine.text = LocaleManager.getString("vehicle_" + _giftItem.giftName);
				descLine.state = DescriptionLine.STATE_START;
			}

			_isBusy = false;
		}

		public void Update()
		{
			if (!_isOpened)
			{
				return;
			}

			// For example, open with a delay of 0.5 gives 1.5 s, and the box opens in the first
			// frame after 1.5 s have passed.
			if (_giftDelay >= 0f)
			{
				_giftDelay -= Time.deltaTime;

				if (_giftDelay < 0f)
				{
					openGiftBox();
				}
			}

			if (_state == STATE_VEHICLES)
			{
				updateInput();

				// Target is the selection's place plus the drag turned into world units. On a 1200
				// px landscape screen pixelsPerItem is 400, so a 200 px drag shifts the row by 2
				// units, half an item. The Lerp at 8 × deltaTime eases the row toward it.
				float x = -_selectedIndex * ITEM_SPACING + _dragOffset / pixelsPerItem * ITEM_SPACING;
				_itemsTransform.localPosition = Vector3.Lerp(_itemsTransform.localPosition, new Vector3(x, 0f, 0f), 8f * Time.deltaTime);
			}
		}

		private float pixelsPerItem
		{
			get { return Screen.width / _itemsPerScreen; }
		}

		private void updateInput()
		{
			float x;
			bool isDown;
			bool isUp;

			// The first touch wins; without touches, the mouse's left button is used.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				x = touch.position.x;
				isDown = touch.phase == TouchPhase.Began;
				isUp = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			}
			else
			{
				x = Input.mousePosition.x;
				isDown = Input.GetMouseButtonDown(0);
				isUp = Input.GetMouseButtonUp(0);
			}

			if (isDown)
			{
				_isDragging = true;
				_dragStartX = x;
			}

			if (_isDragging)
			{
				// Follows the pointer every frame of the drag; on release the final offset becomes
				// a swipe and the offset drops back to 0.
				_dragOffset = x - _dragStartX;

				if (isUp)
				{
					_isDragging = false;
					swipe(_dragOffset);
					_dragOffset = 0f;
				}
			}
		}

		// A drag to the right brings the vehicles on the left; a short flick moves by one.
		private void swipe(float offset)
		{
			// Whole items dragged, reversed: on a 1200 px landscape screen a -500 px drag gives
			// -1.25, rounded to -1, so steps = 1 (next item).
			int steps = -Mathf.RoundToInt(offset / pixelsPerItem);

			// A short flick still moves one item: +100 px rounds to 0 steps but exceeds 5% of 1200
			// (60 px), so steps = -1; a +50 px drag moves nothing.
			if (steps == 0 && Mathf.Abs(offset) > Screen.width * 0.05f)
			{
				steps = offset > 0f ? -1 : 1;
			}

			if (steps != 0)
			{
				select(_selectedIndex + steps);
			}
		}

		private void select(int index)
		{
			// Clamping stops swipes at the first and last vehicle.
			_selectedIndex = Mathf.Clamp(index, 0, _items.Count - 1);

			for (int i = 0; i < _items.Count; i++)
			{
				// Exactly one item is selected; its renderer spins it up when it turns selected.
				_items[i].selected = i == _selectedIndex;
			}
			updateVisibility();

			MarketVehicleRenderer item = _items[_selectedIndex];

			Console.trace("MarketController::select(): " + item.vehicleName);

			descLine.item = item;
			descLine.text = LocaleManager.getString("vehicle_" + item.vehicleName);

			// Owned vehicles can be started; others can be bought only once the store has
			// initialized, otherwise buying shows as denied.
			if (item.isAvailable)
			{
				descLine.state = DescriptionLine.STATE_START;
			}
			else if (StoreKitDecorator.instance.isInitialized)
			{
				descLine.state = DescriptionLine.STATE_BUY_ALLOW;
			}
			else
			{
				descLine.state = DescriptionLine.STATE_BUY_DENY;
			}
		}

		// Only the vehicles near the selection are shown; each loads its model when it first shows.
		private void updateVisibility()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				MarketVehicleRenderer item = _items[i];
				bool visible = Mathf.Abs(i - _selectedIndex) <= _visibleRange;

				// Toggles only on a change, so OnBecameVisible runs once each time an item comes
				// into view. With index 5 in landscape, items 3 to 7 are active.
				if (visible != item.gameObject.activeSelf)
				{
					item.gameObject.SetActive(visible);

					if (visible)
					{
						item.OnBecameVisible();
					}
				}
			}
		}

		private void openGift(float delay, bool isPlayerRewarded)
		{
			// In the cups state the box simply carries the current vehicle's name.
			string giftName = SettingManager.instance.vehicle;

			if (_state == STATE_WIN_VEHICLE)
			{
				List<string> vehicles = getVehiclesToWin();
				// The list is never empty here, because open falls back to browsing when it is;
				// Random.Range's upper bound is exclusive.
				giftName = vehicles[Random.Range(0, vehicles.Count)];
			}

			_isBusy = true;
			_isPlayerRewarded = isPlayerRewarded;
			// A delay of 2 opens the box 3 s after this call.
			_giftDelay = delay + GIFT_OPEN_DELAY;

			_giftVehicleItem.gameObject.SetActive(false);

			_giftItem.init(0, giftName);
			_giftItem.isAvailable = true;
			_giftItem.gameObject.SetActive(true);
			_giftItem.OnBecameVisible();
			_giftItem.selected = true;

			descLine.item = _giftItem;
			descLine.state = DescriptionLine.STATE_LABEL;
		}

		private void openGiftBox()
		{
			if (_state == STATE_WIN_VEHICLE)
			{
				string vehicle = _giftItem.giftName;

				Console.trace("MarketController::openGiftBox(): vehicle=" + vehicle);

				// Charge, ownership and save happen together, before anything is shown.
				SettingManager.instance.cups -= WIN_VEHICLE_PRICE;
				SettingManager.instance.addVehicle(vehicle);
				SettingManager.instance.flush();

				AnalyticsDecorator.instance.sinkCups(WIN_VEHICLE_PRICE, "Vehicle", vehicle);

				// Refreshes the carousel so the won vehicle shows as owned when browsing resumes.
				updateVehicles(vehicle);

				// The vehicle shows in the box, which bursts a moment later (explodeGift).
				_giftVehicleItem.init(0, vehicle);
				_giftVehicleItem.transform.localPosition = _giftItem.transform.localPosition;
				_giftVehicleItem.isAvailable = true;
				_giftVehicleItem.gameObject.SetActive(true);
				_giftVehicleItem.OnBecameVisible();
				_giftVehicleItem.selected = true;
				// Starts the won vehicle's own burst of the box; explodeGift follows from there.
				_giftVehicleItem.explode();
			}
			else
			{
				string source = "FreeGift";

				if (_isPlayerRewarded)
				{
					string questName = SettingManager.instance.quest.name;

					// The quest reward applies only when the caller asked for it; otherwise the
					// timed free gift is taken.
					_giftAmount = SettingManager.instance.getQuestReward();
					source = "Quest";

					AnalyticsDecorator.instance.questComplete(questName);
				}
				else
				{
					_giftAmount = SettingManager.instance.getGift();
				}

				Console.trace("MarketController::openGiftBox(): cups=" + _giftAmount + ", source=" + source);

				SettingManager.instance.cups += _giftAmount;
				SettingManager.instance.flush();

				AnalyticsDecorator.instance.sourceCups(_giftAmount, source);

				// The burst prefab uses the same number as the closed box the player saw.
				int boxIndex = _giftItem.boxIndex;
				if (!ObjectPool.hasInstance("GiftBoxRigid_" + boxIndex))
					ObjectPool.poolInstanceFromResourses("Market/GiftBoxRigid_" + boxIndex);

				GameObject giftBox = ObjectPool.getInstance("GiftBoxRigid_" + boxIndex);
				// Parenting under "Gift" lets close find any pieces still flying and pool them.
				giftBox.transform.parent = _giftTransform;
				giftBox.transform.localPosition = _giftItem.transform.localPosition;
				giftBox.transform.localScale = Vector3.one;

				explodeGift(giftBox);
			}
		}

		private List<string> getVehiclesToWin()
		{
			List<string> vehicles = new List<string>();
			foreach (string vehicle in _vehicleNames)
			{
				// SlotDice never enters this list, because it always counts as owned.
				if (!isVehicleAvailable(vehicle))
				{
					vehicles.Add(vehicle);
				}
			}
			return vehicles;
		}

		private bool isVehicleAvailable(string vehicle)
		{
			// SlotDice counts as owned for everyone, whatever the settings hold.
			return vehicle == "SlotDice" || SettingManager.instance.isVehicleAvailable(vehicle);
		}

		private Transform createChild(string name)
		{
			Transform child = new GameObject(name).transform;
			// SetParent with false keeps the new holder at local zero under the market.
			child.SetParent(transform, false);
			child.gameObject.SetActive(false);
			return child;
		}

		private T createItem<T>(Transform parent, string name) where T : MarketItemRenderer
		{
			GameObject itemObject = new GameObject(name);
			// The object is inactive before AddComponent, so the item stays hidden until
			// updateVisibility or openGift turns it on.
			itemObject.SetActive(false);
			itemObject.transform.SetParent(parent, false);

			T item = itemObject.AddComponent<T>();
			item.parentList = this;
			return item;
		}
	}
}
