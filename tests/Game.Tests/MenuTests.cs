using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using galveLix;
using Prime31;
using Xunit;
using GA = GameAnalyticsSDK.GameAnalytics;

/// <summary>The menus' tests: "main" through the host, a short race, the bars.</summary>
public abstract class MenusPlay : Play
{
	// the start's fade lets no click through before it ends
	protected void main()
	{
		cmd("load main");
		cmd("run 2");
	}

	/// <summary>A race without the tutorial, steered into the left wall until the car explodes and the finish bar is up.</summary>
	protected void race(float straight = 0f, float wall = 8f)
	{
		// Turns the tutorial off through the console; consoleCommands shows that this clears
		// tutorialEnabled.
		cmd("type tutorial 0");
		cmd("click StartGameButton");
		// Drives straight for 1 + straight seconds. For example, race(12f) runs 13 s, long enough
		// for rateUsOpensStoreOnce to pass 75 distance. Invariant culture keeps the decimal point
		// a dot whatever the machine's locale.
		cmd("run " + (1f + straight).ToString(CultureInfo.InvariantCulture));
		// Full left steer toward the wall; the axis is reset to 0 afterwards so later runs don't
		// keep steering.
		cmd("axis -1");
		cmd("run " + wall.ToString(CultureInfo.InvariantCulture));
		cmd("axis 0");
		// Confirms the wall time sufficed. recordPreviewFliesIntoShareButton relies on 5 s being
		// enough.
		Assert.Equal("crash", GalveLix.instance.player.state);
	}

	protected static GameObject find(string path)
	{
		// The split has at most two parts: "MainMenu/Notifications" gives ["MainMenu",
		// "Notifications"], and "a/b/c" gives ["a", "b/c"], whose rest goes to FindChild whole.
		string[] p = path.Split(new[] { '/' }, 2);
		// Searches every root, inactive children included. The first transform with a matching
		// name wins; null comes back when none matches.
		foreach (GameObject root in StandIn.Roots())
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				if (t.name == p[0]) return p.Length == 1 ? t.gameObject : t.FindChild(p[1]).gameObject;
		return null;
	}

	/// <summary>The notification bars that are up.</summary>
	protected static string bars()
	{
		List<string> up = new List<string>();
		// Enumerating a Transform gives its direct children only, in child order. activeSelf
		// ignores the parent's state, and no active child yields "".
		foreach (Transform t in find("MainMenu/Notifications").transform)
			if (t.gameObject.activeSelf) up.Add(t.name);
		// Joined in child order, e.g. "EarnCupstLine,WinVehicleLine", because tests compare the
		// exact string.
		return string.Join(",", up);
	}

	/// <summary>What the stand-ins of the SDKs log (standard output) while the commands run.</summary>
	protected static string logOf(params string[] lines)
	{
		StringWriter w = new StringWriter();
		TextWriter old = System.Console.Out;
		System.Console.SetOut(w);
		// The finally restores the previous writer even if a command throws. Text printed in
		// between ends up only in the returned string, not in the run log Play checks on Dispose.
		try { foreach (string line in lines) cmd(line); }
		finally { System.Console.SetOut(old); }
		return w.ToString();
	}

	/// <summary>
	/// Drops every angle-bracket tag, e.g. "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi", so rich-text
	/// markup doesn't break Contains checks.
	/// </summary>
	protected static string plain(string text) { return Regex.Replace(text, "<[^>]+>", ""); }
}

public class MenuTests : MenusPlay
{
	[Fact]
	public void earnCupsByRewardedVideo()
	{
		cmd("load boot");
		cmd("run 4");
		// Six sessions: in NotificationTests, seed 1 with 50 cups gives the EarnCupstLine at 6
		// sessions but only FreeCupsLine at 5.
		cmd("type games 6");
		race();
		// Takes the ready free gift. The three seconds let the cups arrive before the baseline is
		// read.
		cmd("click FreeCupsLine/ContentLayout/StateReady/YesButton");
		cmd("run 3");
		// Baseline, so the video's reward is checked as a difference of 15.
		int cups = SettingManager.instance.cups;
		// the offer's draw (40 %) taken: .25
		UnityEngine.Random.InitState(1);
		cmd("click BackButton");
		cmd("run 1");
		Assert.Contains("Watch a video to earn cups", cmd("screen"));
		// no video ready: the sound and the offer come back, and the next press plays one
		FieldInfo ready = typeof(RewardedVideo.RewardedVideoAgent).GetField("_available", BindingFlags.Static | BindingFlags.NonPublic);
		ready.SetValue(null, false);
		cmd("click EarnCupstLine/ContentLayout/StateEarn/YesButton");
		cmd("run 2");
		// After the failed attempt the mixer must not stay on the silence snapshot.
		Assert.NotSame(GalveLix.instance.mainMenu.settingsPanel.silence, UnityEngine.Audio.AudioMixerSnapshot.current);
		Assert.Contains("Watch a video to earn cups", cmd("screen"));
		ready.SetValue(null, true);
		cmd("click EarnCupstLine/ContentLayout/StateEarn/YesButton");
		cmd("run 2");
		Assert.Equal(cups + 15, SettingManager.instance.cups);
		string screen = cmd("screen");
		Assert.Contains("StateEarned/Text: Cups earned!", screen);
		Assert.Contains("StateEarned/AmountText: 15", screen);
	}

	[Fact]
	public void rateUsOpensStoreOnce()
	{
		// Police added and chosen, the first gift taken and 11 games: these meet the conditions
		// rateUsNeedsAllFourConditions lists for the RateUsLine.
		SettingManager.instance.addVehicle("Police");
		SettingManager.instance.vehicle = "Police";
		SettingManager.instance.getGift();
		main();
		cmd("type games 11");
		race(12f);
		// 75 itself gives no bar in rateUsNeedsAllFourConditions, so the run must exceed it.
		Assert.True(SocialDecorator.instance.distance > 75);
		Assert.Contains("RateUsLine", bars());
		// Set before the click so the store link uses the Android market scheme.
		StandIn.SetPlatform(RuntimePlatform.Android);
		cmd("click RateUsLine/ContentLayout/YesButton");
		cmd("run 1");
		Assert.Contains("market://details?id=YOUR_ANDROID_PACKAGE_ID", StandIn.OpenedUrls);
		// restart keeps the save folder, so gameRated must come from the saved settings.
		restart();
		main();
		Assert.True(SettingManager.instance.gameRated);
	}

	[Fact]
	public void notificationsAfterRaceAndAfterPanel()
	{
		main();
		Assert.Equal("", bars());
		race();
		Assert.Equal("FreeCupsLine", bars());
		cmd("click SettingsButton");
		cmd("run 1");
		Assert.Equal("", bars());
		cmd("key Escape");
		cmd("run 1");
		Assert.Equal("FreeCupsLine", bars());
	}

	[Theory]
	[InlineData("MusicToggleButton", "settings_music_off")]
	[InlineData("SoundToggleButton", "settings_sound_off")]
	[InlineData("FxToggleButton", "settings_fx_off")]
	[InlineData("TutorialToggleButton", "settings_tutorial_off")]
	[InlineData("BatteryToggleButton", "settings_battery_on")]
	public void settingsToggleShowsAndSaves(string toggle, string message)
	{
		main();
		cmd("click SettingsButton");
		cmd("run 1");
		// An empty printout means the toggle command found the button.
		Assert.Equal("", cmd("toggle " + toggle));
		cmd("run 0.5");
		Assert.Contains("InfoLine/Text: " + branoren.LocaleManager.getString(message), plain(cmd("screen")));
		restart();
		main();
		SettingManager s = SettingManager.instance;
		// The battery flag is negated because it starts off while the others start on. Toggling
		// only BatteryToggleButton makes conserveBatteryEnabled true, so !true = false matches
		// names[i] != toggle.
		bool[] now = { s.musicEnabled, s.soundEnabled, s.fxEnabled, s.tutorialEnabled, !s.conserveBatteryEnabled };
		string[] names = { "MusicToggleButton", "SoundToggleButton", "FxToggleButton", "TutorialToggleButton", "BatteryToggleButton" };
		for (int i = 0; i < names.Length; i++) Assert.Equal(names[i] != toggle, now[i]);
	}

	[Fact]
	public void restorePurchasesFailsOnIPhone()
	{
		// Set before main so the scene starts on the iPhone platform.
		StandIn.SetPlatform(RuntimePlatform.IPhonePlayer);
		main();
		cmd("click SettingsButton");
		cmd("run 1");
		Assert.Equal("", cmd("click RestoreButton"));
		cmd("run 0.5");
		Assert.Contains("InfoLine/Text: Could not restore purchases", plain(cmd("screen")));
		Assert.False(StoreKitDecorator.instance.isRestoreInProgress);
	}

	[Fact]
	public void aboutMailCarriesTicketId()
	{
		main();
		cmd("click SettingsButton");
		cmd("run 1");
		cmd("click AboutButton");
		cmd("run 1");
		cmd("click MailButton");
		// Assert.Single demands exactly one opened URL. Unescaping makes the subject and body
		// readable.
		string mail = Uri.UnescapeDataString(Assert.Single(StandIn.OpenedUrls));
		Assert.StartsWith("mailto:support@racing-game.example?subject=", mail);
		// Eight uppercase hex digits followed by a newline.
		Assert.Matches("Ticket ID: [0-9A-F]{8}\n", mail);
		Assert.Contains("App version: ", mail);
	}

	[Fact]
	public void shareRaceShot()
	{
		// no record: the race's common shot
		PlayerPrefs.SetInt("score_top", 5000);
		// Top score 5000 and top speed 100000 keep this run from being a record.
		PlayerPrefs.SetInt("speed_top", 100000);
		main();
		race();
		cmd("click ShareButton");
		cmd("run 1");
		Assert.Contains("SharePanel", cmd("screen"));
		// The ContentLayout prefix picks the panel's button, not the finish bar's ShareButton
		// clicked before.
		string log = logOf("click ContentLayout/ShareButton");
		string png = Path.Combine(saves, "ShareScreenShot.png");
		// The first four bytes of the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4).ToArray());
		// The share text gives distance / 100 as km, e.g. a distance of 250 reads "2.5 km".
		Assert.Contains("EtceteraAndroid.shareWithNativeShareIntent: text=\"I drove " + SocialDecorator.instance.distance / 100f + " km", log);
		Assert.Contains("image=" + png, log);
	}

	[Fact]
	public void recordPreviewFliesIntoShareButton()
	{
		// A top score of 1 makes nearly any run a record, so the preview appears.
		PlayerPrefs.SetInt("score_top", 1);
		PlayerPrefs.SetInt("speed_top", 100000);
		main();
		race(0f, 5f);
		string screen = cmd("screen");
		Assert.Contains("SharePreview", screen);
		Assert.Contains("SharePreview/ContentLayout/Icon_1/DescText: NEW RECORD", screen);
		// the frame the shot lands, the finish bar's share button shows the platform's icon and pulses
		GameObject bar = find("MainMenu/FinishMenuBar");
		// Steps single frames, up to 500, so the icons are checked on the frame the bar turns
		// active.
		for (int i = 0; i < 500 && !bar.activeSelf; i++) cmd("frame");
		Transform share = bar.transform.FindChild("ContentLayout/Buttons/ShareButton");
		Assert.True(share.FindChild("IOSIcon").gameObject.activeSelf);
		Assert.False(share.FindChild("AndroidIcon").gameObject.activeSelf);
		cmd("run 2");
		Assert.DoesNotContain("SharePreview", cmd("screen"));
		Assert.True(share.FindChild("IOSIcon").gameObject.activeInHierarchy);
	}

	[Fact]
	public void everyplayRecordAndShare()
	{
		main();
		cmd("click EveryplayButton");
		cmd("run 1");
		Assert.Equal("", cmd("click StartRecordButton"));
		Assert.True(Everyplay.IsRecording());
		Assert.Contains("StopRecordButton", cmd("screen"));
		// The four commands run in order inside one capture.
		string log = logOf("click StopRecordButton", "run 1", "click FirstRow/ShareButton", "click EveryplayPanel/Panel/ContentLayout/SecondRow/EveryplayButton");
		Assert.False(Everyplay.IsRecording());
		Assert.Contains("StartRecordButton", cmd("screen"));
		Assert.Contains("Everyplay.ShowSharingModal(): sharing the last recording", log);
		Assert.Contains("Everyplay.PlayLastRecording(): playing the last recording", log);
		Assert.Contains("Everyplay.Show(): community view", log);
		cmd("toggle FaceCamToggleButton");
		cmd("run 0.5");
		Assert.True(Everyplay.FaceCamIsSessionRunning());
		cmd("run 1");
		cmd("toggle FaceCamToggleButton");
		Assert.False(Everyplay.FaceCamIsSessionRunning());
	}

	[Fact]
	public void leaderboardShowsReportedDistance()
	{
		main();
		race();
		string log = logOf("click LeaderboardButton");
		// The reported value is the race's distance.
		Assert.Contains("YOUR_DISTANCE_LEADERBOARD_ID=" + SocialDecorator.instance.distance, log);
		Assert.Contains("Design:Leaderboard:Open", GA.events);
	}

	[Fact]
	public void achievementsButtonClicks()
	{
		main();
		cmd("debug 1");
		string log = logOf("click AchievementsButton");
		Assert.Contains("achievementsButtonClick: GooglePlayGames.PlayGamesPlatform", log);
	}

	[Fact]
	public void remindersScheduledOnPauseAndCancelled()
	{
		EtceteraAndroid.pendingNotifications.Clear();
		// Three gifts. noRemindersBeforeThirdGift shows that two schedule nothing.
		for (int i = 0; i < 3; i++) SettingManager.instance.getGift();
		main();
		cmd("pause");
		Assert.Equal(4, EtceteraAndroid.pendingNotifications.Count);
		cmd("resume");
		Assert.Empty(EtceteraAndroid.pendingNotifications);
		// Paused again before restart. After the new start the list must be empty.
		cmd("pause");
		restart();
		main();
		Assert.Empty(EtceteraAndroid.pendingNotifications);
	}

	[Fact]
	public void noRemindersBeforeThirdGift()
	{
		EtceteraAndroid.pendingNotifications.Clear();
		for (int i = 0; i < 2; i++) SettingManager.instance.getGift();
		main();
		cmd("pause");
		Assert.Empty(EtceteraAndroid.pendingNotifications);
		cmd("resume");
	}

	[Fact]
	public void analyticsEventsArrive()
	{
		// Both lists are cleared so the exact sequences below can be compared.
		GA.events.Clear();
		UnityEngine.Analytics.Analytics.events.Clear();
		main();
		cmd("click MarketButton");
		Assert.Equal(new[] { "Design:Locale:_en-us", "Progression:Start:Menu", "Design:Vehicle:FormulaOne", "Design:Market:Open" }, GA.events);
		Assert.Equal(new[] { "gameStart", "marketButtonClick" }, UnityEngine.Analytics.Analytics.events.Select(e => e.Key));
	}

	[Theory]
	[InlineData("FormulaOne", "Day")]
	[InlineData("Chopper", "Night")]
	[InlineData("Buggy", "Autumn")]
	[InlineData("MoonBuggy", "Cosmos")]
	[InlineData("Carriage", "SilentPictures")]
	public void environmentByVehicle(string vehicle, string environment)
	{
		SettingManager.instance.addVehicle(vehicle);
		SettingManager.instance.vehicle = vehicle;
		main();
		// Exactly the environment named for the vehicle is active; every sibling is off.
		foreach (Transform env in find("EnvironmentSettings").transform)
			Assert.Equal(env.name == environment, env.gameObject.activeSelf);
		// Only SilentPictures enables both camera effects.
		bool sepia = environment == "SilentPictures";
		Assert.Equal(sepia, Camera.main.GetComponent<UnityStandardAssets.ImageEffects.SepiaTone>().enabled);
		Assert.Equal(sepia, Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>().enabled);
	}

	[Fact]
	public void progressSurvivesRestart()
	{
		main();
		race();
		cmd("click FreeCupsLine/ContentLayout/StateReady/YesButton");
		cmd("run 3");
		int cups = SettingManager.instance.cups;
		cmd("click BackButton");
		cmd("run 1");
		cmd("click SettingsButton");
		cmd("run 1");
		cmd("toggle MusicToggleButton");
		cmd("run 1");
		cmd("click LanguageButton");
		cmd("run 1");
		cmd("click GermanButton");
		cmd("run 1");
		restart();
		main();
		SettingManager s = SettingManager.instance;
		Assert.Equal(cups, s.cups);
		// Index 1: one gift taken, the one from the FreeCupsLine.
		Assert.Equal(1, s.getGiftIndex());
		Assert.False(s.musicEnabled);
		// Saved as false because race() typed "tutorial 0".
		Assert.False(s.tutorialEnabled);
		Assert.Equal("_de", branoren.LocaleManager.locale);
		Assert.Contains("Cups/Text: " + cups, cmd("screen"));
	}

	[Fact]
	public void consoleCommands()
	{
		EtceteraAndroid.pendingNotifications.Clear();
		cmd("load boot");
		cmd("run 4");
		cmd("type cups 42");
		cmd("type games 12");
		cmd("type tutorial 0");
		// add-spare takes an id and a count.
		cmd("type add-spare cube_1 3");
		cmd("type notify 1");
		Assert.Equal(42, SettingManager.instance.cups);
		Assert.Equal(12, SettingManager.instance.gameSessionOverall);
		Assert.False(SettingManager.instance.tutorialEnabled);
		Assert.Equal(3, dralaVio.SpareManager.instance.getSpareCount("cube_1"));
		// "notify 1" schedules one reminder about ten seconds ahead; the help names "after 10
		// seconds".
		Assert.InRange(Assert.Single(EtceteraAndroid.pendingNotifications).Value.secondsFromNow, 9, 10);
		cmd("type notify 0");
		Assert.Empty(EtceteraAndroid.pendingNotifications);
		// The "debug 1" step comes first in the captured sequence, ahead of the typed console
		// commands.
		string log = logOf("debug 1", "type nonsense 1", "type ads", "run 1", "type ads-val", "type log");
		Assert.Contains("Unknown command: \"nonsense 1\"", log);
		Assert.Contains("Crash reports:", log);
		Assert.Contains("RewardedVideoAgent.Show(): playing video", log);
		Assert.Contains("RewardedVideoAgent.ValidateIntegration()", log);
		Assert.NotEmpty(consoleLines());
		// "clear" empties the console's line list.
		cmd("type clear");
		Assert.Empty(consoleLines());
	}

	// the console's help names the commands as they are typed
	[Fact]
	public void consoleHelpListsCommands()
	{
		main();
		cmd("debug 1");
		cmd("type ?");
		string help = string.Join("\n", consoleLines());
		Assert.Contains(" - add-spare 'id' 'count'", help);
		Assert.Contains("after 10 seconds", help);
		// Commands are listed with hyphens, as typed, never with underscores.
		Assert.DoesNotContain("add_spare", help);
	}

	static List<string> consoleLines()
	{
		// Reads the console's private line list through reflection. global:: picks the game's
		// Console over System.Console.
		return (List<string>)typeof(global::Console).GetField("_lines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(global::Console.instance);
	}
}
