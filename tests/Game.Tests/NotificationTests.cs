using System;
using galveLix;
using UnityEngine;
using Xunit;

// Notifications.show: which bar the first and the second line get. The draws of UnityEngine.Random are forced by seed:
// seed 0 draws .73 .82 .77 .56, seed 1 .25 .11 .47 .77, seed 9 .43 .46 .06 .48, seed 21 .70 .98 .45.
public class NotificationTests : MenusPlay
{
	// "main" after the boot scene (the ad service is up), the first free gift taken (the next one is 3 minutes away)
	void ready(int cups, int sessions)
	{
		cmd("load boot");
		cmd("run 3");
		SettingManager.instance.getGift();
		SettingManager.instance.cups = cups;
		SettingManager.instance.gameSessionOverall = sessions;
	}

	string show(int seed)
	{
		UnityEngine.Random.InitState(seed);
		GalveLix.instance.mainMenu.notifications.show();
		cmd("run 0.5");
		return bars();
	}

	[Theory]
	[InlineData(1, 50, 6, "EarnCupstLine,WinVehicleLine")]
	[InlineData(1, 50, 5, "FreeCupsLine")]
	[InlineData(9, 50, 6, "FreeCupsLine,WinVehicleLine")]
	[InlineData(9, 80, 6, "EarnCupstLine,WinVehicleLine")]
	[InlineData(0, 3, 6, "")]
	public void firstLineOffersVideoOrCountdown(int seed, int cups, int sessions, string expected)
	{
		ready(cups, sessions);
		Assert.Equal(expected, show(seed));
	}

	[Fact]
	public void firstLineReadyGiftComesFirst()
	{
		cmd("load boot");
		cmd("run 3");
		SettingManager.instance.cups = 150;
		SettingManager.instance.gameSessionOverall = 20;
		// no second line before the first gift is taken
		Assert.Equal("FreeCupsLine", show(1));
		Assert.Contains("Your free gift is ready!", cmd("screen"));
	}

	[Theory]
	[InlineData(11, false, true, 76, "RateUsLine")]
	[InlineData(10, false, true, 76, "")]
	[InlineData(11, true, true, 76, "")]
	[InlineData(11, false, false, 76, "")]
	[InlineData(11, false, true, 75, "")]
	public void rateUsNeedsAllFourConditions(int sessions, bool rated, bool lastAddedChosen, long distance, string expected)
	{
		SettingManager.instance.addVehicle("Police");
		if (lastAddedChosen) SettingManager.instance.vehicle = "Police";
		ready(3, sessions);
		SettingManager.instance.gameRated = rated;
		SocialDecorator.instance.distance = distance;
		Assert.Equal(expected, show(0));
	}

	[Theory]
	[InlineData(0, 150, false, false, "WinVehicleLine")]
	[InlineData(21, 10, true, true, "QuestLine")]
	[InlineData(0, 10, true, true, "SpareLine")]
	[InlineData(0, 10, false, false, "WinVehicleLine")]
	[InlineData(0, 4, false, false, "")]
	public void secondLine(int seed, int cups, bool quest, bool spare, string expected)
	{
		ready(cups, 0);
		if (quest) SettingManager.instance.quest = QuestFactory.create("CollectCupQuest");
		if (spare) GalveLix.instance.addSpare(dralaVio.Spare.ItemType.Cube, Vector3.zero);
		Assert.Equal(expected, show(seed));
	}
}
