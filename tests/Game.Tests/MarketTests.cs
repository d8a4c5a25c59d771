/*
 * Drives the vehicle market through the menus: choosing a vehicle by swiping and racing with it,
 * the random SlotDice entry, buying, winning a vehicle for cups and collecting the free cups gift.
 * Store behaviour is changed by replacing StoreKitDecorator's private _controller field through
 * reflection, once with the PaidStore wrapper and once with null. Assertions read both
 * SettingManager's saved values and the texts returned by the screen command.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using galveLix;
using Xunit;

public class MarketTests : MenusPlay
{
	// the market opened from the start bar, moved on by whole vehicles (a drag to the left brings the next one)
	void openMarket(int swipes)
	{
		cmd("click MarketButton");
		cmd("run 1");
		// Counted from the tests below: 1 swipe lands on Slot_1, 2 on SlotDice ("Random Vehicle"),
		// 3 on BabyCar ("Baby Car") and 4 on BathroomDuck.
		for (int i = 0; i < swipes; i++)
		{
			cmd("drag 900 300 460 300");
			cmd("run 0.3");
		}
		cmd("run 0.5");
	}

	[Theory]
	[InlineData(1, "Slot_1", "Day", null)]
	[InlineData(4, "BathroomDuck", "Night", "BoostPortal")]
	public void startWithChosenVehicle(int swipes, string vehicle, string environment, string booster)
	{
		// BathroomDuck is made owned so that the fourth-swipe case can start instead of buy;
		// Slot_1 needs no such step.
		SettingManager.instance.addVehicle("BathroomDuck");
		main();
		openMarket(swipes);
		Assert.Equal("", cmd("click StartButton"));
		cmd("run 1");
		PlayerController player = GalveLix.instance.player;
		Assert.Equal(vehicle, SettingManager.instance.vehicle);
		Assert.Equal(vehicle, player.vehicle.name);
		Assert.False(player.isAutomatic);
		Assert.True(find("EnvironmentSettings/" + environment).activeSelf);
		// Exactly one booster panel matches: the one named for the vehicle, or none when booster
		// is null, since no literal here equals null.
		foreach (string b in new[] { "BoostRam", "BoostPortal", "BoostWeapon", "BoostExplosive" })
			Assert.Equal(b == booster, find("MainMenu/SensorPanel/" + b).activeSelf);
	}

	[Fact]
	public void slotDiceRacesAnOwnedVehicle()
	{
		main();
		openMarket(2);
		Assert.Contains("Random Vehicle", cmd("screen"));
		cmd("click StartButton");
		cmd("run 1");
		Assert.Equal("SlotDice", SettingManager.instance.vehicle);
		// The saved choice stays "SlotDice", while the vehicle actually raced is one of FormulaOne
		// or Slot_1.
		Assert.Contains(GalveLix.instance.player.vehicle.name, new[] { "FormulaOne", "Slot_1" });
		Assert.False(GalveLix.instance.player.isAutomatic);
	}

	[Fact]
	public void unpaidPurchaseKeepsVehicleLocked()
	{
		main();
		openMarket(3);
		Assert.Contains("Baby Car", cmd("screen"));
		Assert.Equal("", cmd("click BuyButton"));
		cmd("run 1");
		// The store left in place does not pay, so the Buy button stays, BabyCar stays locked and
		// no purchase is left in progress.
		Assert.Contains("BuyButton", cmd("screen"));
		Assert.False(SettingManager.instance.isVehicleAvailable("BabyCar"));
		Assert.False(StoreKitDecorator.instance.isPurchaseInProgress);
	}

	// a paid store, of this test's making: a purchase answers ProcessPurchase with a Google Play receipt
	class PaidStore : IStoreController
	{
		readonly IStoreController _store;
		public PaidStore(IStoreController store) { _store = store; }
		/// <summary>
		/// Products come from the wrapped controller, so InitiatePurchase finds the same Product
		/// objects the rest of the game uses.
		/// </summary>
		public ProductCollection products { get { return _store.products; } }
		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			// The payload is itself a JSON object with json and signature fields, escaped once
			// more so it can sit as a string inside the receipt's Payload.
			string payload = "{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"TEST\\\"}";
			typeof(Product).GetProperty("receipt").SetValue(product, "{\"Store\":\"GooglePlay\",\"TransactionID\":\"TEST.1\",\"Payload\":\"" + payload + "\"}");
			// PurchaseEventArgs is built through its non-public constructor taking the product,
			// since this code calls ProcessPurchase directly.
			object args = Activator.CreateInstance(typeof(PurchaseEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { product }, null);
			Assert.Equal(PurchaseProcessingResult.Complete, StoreKitDecorator.instance.ProcessPurchase((PurchaseEventArgs)args));
		}
	}

	[Fact]
	public void paidPurchaseUnlocksVehicle()
	{
		main();
		FieldInfo controller = typeof(StoreKitDecorator).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic);
		// The real controller is wrapped, not replaced, so everything but InitiatePurchase still
		// goes to it.
		controller.SetValue(StoreKitDecorator.instance, new PaidStore((IStoreController)controller.GetValue(StoreKitDecorator.instance)));
		openMarket(3);
		cmd("click BuyButton");
		cmd("run 1");
		Assert.Contains("StartButton", cmd("screen"));
		Assert.True(SettingManager.instance.isVehicleAvailable("BabyCar"));
	}

	[Fact]
	public void winVehicleForHundredCups()
	{
		main();
		race();
		// 120 cups, less the 100 the win costs, leaves the 20 checked after the win.
		cmd("type cups 120");
		cmd("click MarketButton");
		cmd("run 1");
		cmd("key Escape");
		cmd("run 1");
		Assert.Contains("WinVehicleLine", cmd("screen"));
		cmd("click WinVehicleLine/ContentLayout/StateReady/YesButton");
		cmd("run 3");
		MarketController market = GalveLix.instance.market;
		Assert.Equal(MarketController.STATE_WIN_VEHICLE, market.state);
		// In the win-vehicle state the selected item is a MarketGiftRenderer, whose giftName is
		// the vehicle won.
		string won = ((MarketGiftRenderer)market.selectedItem).giftName;
		Assert.True(SettingManager.instance.isVehicleAvailable(won));
		Assert.Equal(20, SettingManager.instance.cups);
		Assert.Contains("Cups/Text: 20", cmd("screen"));
		cmd("click StartButton");
		cmd("run 1");
		Assert.Equal(won, SettingManager.instance.vehicle);
	}

	[Fact]
	public void freeCupsGift()
	{
		main();
		race();
		Assert.Contains("Your free gift is ready!", cmd("screen"));
		cmd("click FreeCupsLine/ContentLayout/StateReady/YesButton");
		cmd("run 3");
		Assert.Equal(MarketController.STATE_CUPS, GalveLix.instance.market.state);
		int cups = SettingManager.instance.cups;
		// The gift amount must lie in 100..130 inclusive, and the same number shows on the
		// description line.
		Assert.InRange(cups, 100, 130);
		Assert.Contains("DescriptionLine/ButtonLabel/Text: +" + cups, cmd("screen"));
		// Collecting the gift moves the gift index to 1 and sets a wait of 170..180 seconds before
		// the next one.
		Assert.Equal(1, SettingManager.instance.getGiftIndex());
		Assert.InRange(SettingManager.instance.getGiftDelaySec(), 170, 180);
	}

	// MarketController.open: state 1 needs 100 cups and a vehicle not yet owned, else the market browses
	[Theory]
	[InlineData(99, false, 0)]
	[InlineData(100, false, 1)]
	[InlineData(500, true, 0)]
	public void winVehicleStateNeedsCupsAndALockedVehicle(int cups, bool ownAll, int state)
	{
		main();
		SettingManager.instance.cups = cups;
		if (ownAll)
			foreach (string v in StoreKitVehicles()) SettingManager.instance.addVehicle(v);
		// The panel is opened straight into STATE_WIN_VEHICLE, so open itself decides whether that
		// state holds.
		GalveLix.instance.mainMenu.openPanel(GalveLix.instance.mainMenu.marketPanel, MarketController.STATE_WIN_VEHICLE);
		cmd("run 3");
		Assert.Equal(state, GalveLix.instance.market.state);
		// Entering state 1 costs 100 cups: 100 becomes 0, while 99, and 500 with everything owned,
		// stay as they are in state 0.
		Assert.Equal(cups - 100 * state, SettingManager.instance.cups);
	}

	// DescriptionLine: owned -> Start, locked -> Buy while the store is up, the refused bubble while it is not;
	// a click on the refused bubble asks the store again
	[Fact]
	public void buyRefusedUntilTheStoreIsUp()
	{
		main();
		FieldInfo controller = typeof(StoreKitDecorator).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic);
		object store = controller.GetValue(StoreKitDecorator.instance);
		// With no controller the line shows the refused state, and a click on it does not change
		// that while the field stays null.
		controller.SetValue(StoreKitDecorator.instance, null);
		openMarket(3);
		DescriptionLine line = GalveLix.instance.mainMenu.marketPanel.descLine;
		Assert.Equal(DescriptionLine.STATE_BUY_DENY, line.state);
		cmd("click DescriptionLine/Button");
		cmd("run 1");
		Assert.Equal(DescriptionLine.STATE_BUY_DENY, line.state);
		controller.SetValue(StoreKitDecorator.instance, store);
		cmd("click DescriptionLine/Button");
		// Once the controller is back, the click alone moves the state to BUY_ALLOW, with no run
		// in between.
		Assert.Equal(DescriptionLine.STATE_BUY_ALLOW, line.state);
		// A rightward drag of 880 px, twice the leftward swipe of openMarket, ends on Custom
		// Vehicle, whose line shows Start.
		cmd("drag 460 300 1340 300");
		cmd("run 1");
		Assert.Equal(DescriptionLine.STATE_START, line.state);
		Assert.Contains("Custom Vehicle", cmd("screen"));
	}

	static string[] StoreKitVehicles()
	{
		return new[] { "BabyCar", "BathroomDuck", "Bobsleigh", "BugCar", "Buggy", "Bus", "Carriage", "Cart", "Chopper",
			"DriverlessCar", "FlyingSaucer", "FormulaRetro", "FormulaTwo", "GarbageTruck", "Handcart", "Harvester", "Lorry",
			"MoonBuggy", "MoonRover", "Motorcycle", "Police", "RomanticJacuzzy", "Sidecar", "SnowScooter", "Tractor",
			"TrojanHorse", "Truck", "Wrecker", "Yacht" };
	}
}
