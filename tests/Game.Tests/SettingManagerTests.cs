// SettingManager: the first run's defaults, the saving of progress, the free gifts and the quest reward.
using System;
using UnityEngine;
using galveLix;
using Xunit;

public class SettingManagerTests : Play
{
	/// <summary>
	/// Reads SettingManager.instance on every access, so after restart it names the current
	/// instance.
	/// </summary>
	static SettingManager m { get { return SettingManager.instance; } }

	[Theory]
	[InlineData(SystemLanguage.German, RuntimePlatform.WindowsPlayer, "_de", true)]
	[InlineData(SystemLanguage.ChineseTraditional, RuntimePlatform.Android, "_zh-cn", false)]
	[InlineData(SystemLanguage.English, RuntimePlatform.IPhonePlayer, "_en-us", true)]
	public void firstRunTakesLocaleFromSystemAndFxFromPlatform(SystemLanguage language, RuntimePlatform platform, string locale, bool fx)
	{
		StandIn.SetSystemLanguage(language);
		StandIn.SetPlatform(platform);
		// The finally block puts English and WindowsPlayer back even when an assertion fails, so
		// later tests see those values. For example, ChineseTraditional on Android must give
		// "_zh-cn" with fx off.
		try
		{
			m.init(1.2f);
			Assert.Equal(locale, m.locale);
			Assert.Equal(fx, m.fxEnabled);
			Assert.True(m.tutorialEnabled);
		}
		finally
		{
			StandIn.SetSystemLanguage(SystemLanguage.English);
			StandIn.SetPlatform(RuntimePlatform.WindowsPlayer);
		}
	}

	[Fact]
	public void firstRunSavesItsDefaults()
	{
		m.init(1.2f);
		// A first init writes its defaults at once, including the "version" key.
		Assert.True(m.hasKey("version"));
		Assert.Equal("_en-us", m.getString("locale"));
	}

	[Fact]
	public void nothingIsSavedBeforeInit()
	{
		m.cups = 50;
		m.flush();
		// Before init, flush writes nothing, not even a changed cups value.
		Assert.False(m.hasKey("cups"));
	}

	[Fact]
	public void vehiclesAndQuestAreSavedAndRestored()
	{
		m.init(1.2f);
		m.addVehicle("Bus");
		m.vehicle = "Bus";
		m.quest = QuestFactory.restore("HitBarrierQuest", "<quest><count>3</count><overall>30</overall></quest>");
		m.flush();
		restart();
		m.init(1.2f);
		Assert.True(m.isVehicleAvailable("Bus"));
		Assert.Equal("Bus", m.vehicle);
		Assert.Equal("HitBarrierQuest", m.quest.name);
		// The XML is indented with two spaces; "\r" is removed so the comparison holds with either
		// line ending.
		Assert.Equal("<quest>\n  <count>3</count>\n  <overall>30</overall>\n</quest>", m.quest.ToXMLString().Replace("\r", ""));

		// a save without the workshop build gets it back; a cleared quest stays cleared
		m.quest = null;
		m.flush();
		// The vehicle list is overwritten with a comma-separated value that lacks Slot_1. The next
		// init adds Slot_1 back, which gives 3 vehicles.
		m.setString("vehicles", "FormulaOne,Bus");
		restart();
		m.init(1.2f);
		Assert.True(m.isVehicleAvailable("Slot_1"));
		Assert.Equal(3, m.vehicleCount);
		Assert.Null(m.quest);
	}

	[Fact]
	public void recordsAreKeptUnlessBeaten()
	{
		PlayerPrefs.SetInt("score_top", 50);
		PlayerPrefs.SetInt("speed_top", 9000);
		SocialDecorator s = SocialDecorator.instance;
		s.authenticate();
		s.distance = 40;
		s.speed = 8000;
		s.reportDistance();
		s.reportSpeed();
		// A lower distance and a lower speed leave the stored records unchanged; higher ones
		// replace them.
		Assert.Equal(50, PlayerPrefs.GetInt("score_top"));
		Assert.Equal(9000, PlayerPrefs.GetInt("speed_top"));
		s.distance = 60;
		s.speed = 9500;
		s.reportDistance();
		s.reportSpeed();
		Assert.Equal(60, PlayerPrefs.GetInt("score_top"));
		Assert.Equal(9500, PlayerPrefs.GetInt("speed_top"));
	}

	[Fact]
	public void giftsGrowInIndexUpToTheLastAndAreRoundedToFive()
	{
		m.init(1.2f);
		int[] amounts = { 115, 80, 70, 60, 50, 45, 40, 40, 40 };
		int[] dispersions = { 15, 20, 20, 20, 20, 20, 15, 15, 15 };
		for (int i = 0; i < amounts.Length; i++)
		{
			// The gift index rises with each gift but stops at 6. The reminder shows from the
			// fourth gift on.
			Assert.Equal(Math.Min(i, 6), m.getGiftIndex());
			Assert.Equal(i >= 3, m.hasGiftReminder());
			int gift = m.getGift();
			// Each gift lies within its amount ± dispersion and is a multiple of 5. For example,
			// the first gift is between 100 and 130.
			Assert.InRange(gift, amounts[i] - dispersions[i], amounts[i] + dispersions[i]);
			Assert.Equal(0, gift % 5);
		}
	}

	[Theory]
	[InlineData(0, 0, 0)]        // the first gift is ready at once
	[InlineData(1, 200, 0)]      // the second waits 180 s
	[InlineData(1, 60, 120)]
	[InlineData(1, -60, -1)]     // collected in the future: the clock was set back
	public void giftDelayCountsFromTheLastGift(int index, int secondsAgo, int delay)
	{
		// A saved "version", as a first run writes one, comes with the gift fields set by hand
		// below.
		PlayerPrefs.SetInt("version", 1);
		PlayerPrefs.SetInt("free_gift_index", index);
		PlayerPrefs.SetString("free_gift_collected_time", DateTime.Now.AddSeconds(-secondsAgo).ToString());
		m.init(1.2f);
		// Positive delays get ±1 s of slack for the time the steps take. Collected 60 s ago
		// against a 180 s wait gives 119 to 121; the 0 and −1 cases must match exactly.
		Assert.InRange(m.getGiftDelaySec(), delay - (delay > 0 ? 1 : 0), delay + (delay > 0 ? 1 : 0));
	}

	[Fact]
	public void questRewardClearsTheQuestAndPays10To30()
	{
		m.init(1.2f);
		for (int seed = 0; seed < 20; seed++)
		{
			// Twenty seeds cover different random draws. Each one must clear the quest and pay a
			// multiple of 5 between 10 and 30.
			UnityEngine.Random.InitState(seed);
			m.quest = QuestFactory.create("HitBarrierQuest");
			int reward = m.getQuestReward();
			Assert.Null(m.quest);
			Assert.InRange(reward, 10, 30);
			Assert.Equal(0, reward % 5);
		}
	}
}
