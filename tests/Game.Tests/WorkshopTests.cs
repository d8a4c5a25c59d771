// The "Workshop" scene, driven as a player does (clicks, toggles, taps on the build).
using System.Globalization;
using System.IO;
using dralaVio;
using galveLix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class WorkshopTests : Play
{
	// the first start of "main" saves the default build and inventory; then the workshop opens
	static void openWorkshop()
	{
		StandIn.SetScreen(1280, 720);
		cmd("load main");
		cmd("run 1");
		cmd("load Workshop");
		cmd("run 1");
	}

	// the parts of a saved build
	static int parts(string slot)
	{
		return slot.Split("\"id\"").Length - 1;
	}

	// where a point of the build shows on the screen (Unity's Camera.WorldToScreenPoint)
	static string screenPoint(Vector3 world)
	{
		Camera c = Camera.main;
		Vector3 p = Quaternion.Inverse(c.transform.rotation) * (world - c.transform.position);
		float t = Mathf.Tan(c.fieldOfView * 0.5f * Mathf.Deg2Rad), w = Screen.width, h = Screen.height;
		float x = (p.x / p.z / t / (w / h) + 1f) * 0.5f * w, y = (p.y / p.z / t + 1f) * 0.5f * h;
		return x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
	}

	[Fact]
	public void marketWorkshopButtonOpensWorkshopAndPlayReturnsToMain()
	{
		cmd("load main");
		cmd("run 3");
		// refused while the market shows a gift (here the free cups), taken when it browses the vehicles
		MainMenu menu = GalveLix.instance.mainMenu;
		menu.openPanel(menu.marketPanel, MarketController.STATE_CUPS);
		cmd("run 3");
		Assert.NotEqual("", cmd("click Buttons/WorkshopButton"));
		Assert.Equal("main", SceneManager.GetActiveScene().name);
		cmd("click BackButton");
		cmd("run 1");
		cmd("click MarketButton");
		cmd("run 1");
		Assert.Equal("", cmd("click Buttons/WorkshopButton"));
		cmd("run 1");
		Assert.Equal("Workshop", SceneManager.GetActiveScene().name);
		Assert.Contains("PlayButton", cmd("screen"));

		cmd("run 1");
		Assert.Equal("", cmd("click PlayButton"));
		cmd("run 1");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void palettesShowOwnedCountsAndPage()
	{
		openWorkshop();
		string screen = cmd("screen");
		Assert.Contains("CubePalette/ItemList/Red/Label: 8", screen);
		Assert.Contains("CubePalette/ItemList/Grey/Label: 2", screen);
		Assert.Contains("SparePalette/ItemList/Wheel/Label: 4", screen);
		Assert.DoesNotContain("CubePalette/ItemList/Azure", screen);
		// none owned: greyed out, cannot be chosen
		Assert.Contains("SparePalette/ItemList/WheelMiddle/Label: 0", screen);
		Assert.NotEqual("", cmd("toggle WheelMiddle"));

		cmd("click SparePalette/DownButton");
		cmd("frame");
		screen = cmd("screen");
		Assert.DoesNotContain("SparePalette/ItemList/Wheel/", screen);
		Assert.Contains("SparePalette/ItemList/TrojanHorseAvatar/Label: 0", screen);

		for (int i = 0; i < 6; i++) cmd("click CubePalette/DownButton");
		cmd("frame");
		screen = cmd("screen");
		Assert.Contains("CubePalette/ItemList/Rosepink/Label: 2", screen);
		Assert.DoesNotContain("CubePalette/ItemList/Lemon", screen);
		Assert.NotEqual("", cmd("click CubePalette/DownButton"));
	}

	[Fact]
	public void tapAddsRemoveGivesBackOverlapIsUndoneAndTheBuildRaces()
	{
		openWorkshop();
		int before = parts(PlayerPrefs.GetString("workshop.Slot_1"));
		// the selected Black onto the top of a red cube
		cmd("tap 640 360");
		cmd("run 0.1");
		Assert.Contains("CubePalette/ItemList/Black/Label: 7", cmd("screen"));
		Assert.Equal(before + 1, parts(PlayerPrefs.GetString("workshop.Slot_1")));

		// through the driver (cell 4,2,4) onto the top of the cube under it: the new cube would share the
		// driver's cell and is taken back
		Matrix matrix = Workshop.instance.matrix;
		string driver = screenPoint(matrix.transform.TransformPoint(Workshop.getCellPosition(4, 1, 4) + Vector3.up * 0.22f));
		cmd("tap " + driver);
		cmd("run 0.1");
		Assert.Contains("CubePalette/ItemList/Black/Label: 7", cmd("screen"));
		Assert.Equal(before + 1, parts(PlayerPrefs.GetString("workshop.Slot_1")));

		// the same point takes the driver off
		cmd("toggle Remove");
		cmd("tap " + driver);
		cmd("run 0.1");
		Assert.Contains("SparePalette/ItemList/FormulaOneAvatar/Label: 2", cmd("screen"));
		Assert.Equal(before, parts(PlayerPrefs.GetString("workshop.Slot_1")));

		SettingManager.instance.vehicle = "Slot_1";
		cmd("click PlayButton");
		cmd("run 1");
		Transform car = GalveLix.instance.player.vehicle;
		Assert.Equal("Slot_1", car.name);
		Assert.Equal(before, car.FindChild("Container").childCount);
		Assert.NotNull(car.FindChild("Container/Black"));
		cmd("click StartGameButton");
		cmd("run 2");
		Assert.True(GalveLix.instance.player.distance > 0f);
	}

	[Fact]
	public void partTakenOffIsNotUndoneAgainAndFingerOnTheMenuTouchesNoPart()
	{
		openWorkshop();
		cmd("tap 640 360");
		cmd("run 0.1");
		string black = screenPoint(Workshop.instance.matrix.transform.FindChild("Black").position + Vector3.up * 0.22f);
		cmd("toggle Remove");
		cmd("tap " + black);
		cmd("run 0.1");
		string screen = cmd("screen");
		Assert.Contains("CubePalette/ItemList/Black/Label: 8", screen);
		Workshop.instance.removeItemLast();
		cmd("frame");
		Assert.Equal(screen, cmd("screen"));

		// on a phone: a finger on the menu over the build places no part; off the menu it places one
		cmd("toggle Black");
		cmd("platform Android");
		EventSystem.pointerOverUI = true;
		cmd("touch 640 360");
		cmd("untouch");
		cmd("run 0.1");
		Assert.Contains("CubePalette/ItemList/Black/Label: 8", cmd("screen"));
		EventSystem.pointerOverUI = false;
		cmd("touch 640 360");
		cmd("untouch");
		cmd("run 0.1");
		Assert.Contains("CubePalette/ItemList/Black/Label: 7", cmd("screen"));
	}

	[Fact]
	public void buildSavedAwayFromTheOriginLoadsWhereItStoodAndIsWeighed()
	{
		openWorkshop();
		Matrix matrix = Workshop.instance.matrix;
		Assert.Equal(matrix.count * 0.4f, matrix.weight, 3);
		Vector3 red = matrix.transform.FindChild("Red").localPosition;
		matrix.transform.position = new Vector3(3f, 0f, 0f);
		cmd("toggle Remove");
		cmd("tap " + screenPoint(matrix.transform.TransformPoint(Workshop.getCellPosition(4, 1, 4) + Vector3.up * 0.22f)));
		cmd("run 0.1");

		restart();
		openWorkshop();
		Assert.Null(Workshop.instance.matrix.transform.FindChild("FormulaOneAvatar"));
		Assert.Equal(red, Workshop.instance.matrix.transform.FindChild("Red").localPosition);
	}

	[Fact]
	public void resetAfterConfirmationEmptiesTheBuildAndDefaultBringsItBack()
	{
		openWorkshop();
		int before = parts(PlayerPrefs.GetString("workshop.Slot_1"));
		cmd("click ResetButton");
		Assert.Contains("ResetConfirmationPanel", cmd("screen"));
		cmd("click CancelButton");
		Assert.DoesNotContain("ResetConfirmationPanel", cmd("screen"));
		Assert.Equal(before, parts(PlayerPrefs.GetString("workshop.Slot_1")));

		cmd("click ResetButton");
		cmd("click OkButton");
		cmd("frame");
		// the 18 red cubes, 4 wheels and the driver are back in the inventory
		string screen = cmd("screen");
		Assert.Contains("CubePalette/ItemList/Red/Label: 26", screen);
		Assert.Contains("SparePalette/ItemList/Wheel/Label: 8", screen);
		Assert.Equal(0, parts(PlayerPrefs.GetString("workshop.Slot_1")));
		// an overlap after the reset has no part of its own to undo
		Workshop.instance.removeItemLast();
		cmd("frame");
		Assert.Equal(screen, cmd("screen"));
		// a tap on the base under the emptied build places the part in hand in the bottom layer
		cmd("tap " + screenPoint(Workshop.getCellPosition(4, 0, 4) - Vector3.up * 0.25f));
		cmd("run 0.1");
		Assert.Equal(1, parts(PlayerPrefs.GetString("workshop.Slot_1")));
		Assert.Equal(Workshop.getCellPosition(4, 0, 4), Workshop.instance.matrix.transform.FindChild("Black").localPosition);

		// the default build is given free, the parts of the current one go back
		cmd("click DefaultButton");
		cmd("frame");
		Assert.Equal(before, parts(PlayerPrefs.GetString("workshop.Slot_1")));
		Assert.Contains("CubePalette/ItemList/Red/Label: 26", cmd("screen"));
		cmd("click DefaultButton");
		cmd("frame");
		Assert.Contains("CubePalette/ItemList/Red/Label: 44", cmd("screen"));
	}

	[Fact]
	public void shareShowsTheBuildAndHandsItToTheShareSheet()
	{
		openWorkshop();
		string png = Application.persistentDataPath + "/ShareScreenShot.png";
		cmd("click MenuBar/ShareButton");
		Assert.Contains("SharePanel", cmd("screen"));
		cmd("run 1");
		Assert.False(File.Exists(png));
		cmd("run 1");
		Assert.True(File.Exists(png));

		cmd("click SharePanel/OkButton");
		Assert.DoesNotContain("SharePanel", cmd("screen"));

		// a picture taken later carries the label and colour it was asked for
		dralaVio.PaparazzoController paparazzo = Workshop.instance.menu.transform.FindChild("SharePanel").GetComponent<dralaVio.SharePanel>().paparazzo;
		paparazzo.activate(0.5f, "Racer", Color.red);
		cmd("run 2");
		Assert.Equal("Racer", paparazzo.transform.FindChild("ShareMenu/Bar/Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(Color.red, paparazzo.GetComponent<Camera>().backgroundColor);
	}

	[Fact]
	public void storePackThanksAndFreePackFillTheInventory()
	{
		openWorkshop();
		cmd("click StoreButton");
		Assert.Contains("StorePanel", cmd("screen"));
		cmd("click Item_1");
		cmd("frame");
		string screen = cmd("screen");
		Assert.DoesNotContain("StorePanel", screen);
		Assert.Contains("StoreGratitudePanel", screen);
		Assert.Contains("CubePalette/ItemList/Black/Label: 12", screen);
		cmd("click StoreGratitudePanel/OkButton");
		Assert.DoesNotContain("StoreGratitudePanel", cmd("screen"));

		// sparePack_2 for nothing: suspensions too
		Assert.NotEqual("", cmd("toggle WheelMiddle"));
		cmd("click PurchaseButton");
		cmd("frame");
		Assert.Contains("SparePalette/ItemList/WheelMiddle/Label: 4", cmd("screen"));
		Assert.Equal("", cmd("toggle WheelMiddle"));

		restart();
		openWorkshop();
		Assert.Contains("CubePalette/ItemList/Black/Label: 16", cmd("screen"));
	}

	[Fact]
	public void helpOpensAndCloses()
	{
		openWorkshop();
		Assert.DoesNotContain("HelpPanel", cmd("screen"));
		cmd("click HelpButton");
		Assert.Contains("HelpPanel", cmd("screen"));
		cmd("click HelpPanel/OkButton");
		Assert.DoesNotContain("HelpPanel", cmd("screen"));
	}

	// a drag turns the camera rig, the scroll wheel zooms, a second finger rolls the camera around the first
	[Fact]
	public void cameraMovesRollsAndZooms()
	{
		openWorkshop();
		Transform pivot = UnityEngine.Object.FindObjectOfType<MatrixMove>().transform;
		Camera cam = Camera.main;

		cmd("drag 20 20 40 20");
		float turned = pivot.eulerAngles.y;
		Assert.True(turned > 1f);
		cmd("run 1");
		Assert.True(pivot.eulerAngles.y > turned);

		cmd("axis Mouse ScrollWheel 5");
		cmd("run 0.5");
		Assert.Equal(25f, cam.fieldOfView);
		cmd("axis Mouse ScrollWheel -5");
		cmd("run 0.5");
		Assert.Equal(50f, cam.fieldOfView);
		cmd("axis Mouse ScrollWheel 0");

		// the second finger turns around the first
		cmd("platform Android");
		cmd("fingers 540 360 740 460 0 100");
		Assert.InRange(cam.transform.eulerAngles.z, 317f, 320f);
	}
}
