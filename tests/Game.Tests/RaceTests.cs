// The race of scene "main", driven as a player drives it.
using System;
using System.Collections.Generic;
using UnityEngine;
using galveLix;
using Xunit;

// the race helpers RaceTests and RaceDetailTests share
public abstract class RaceBase : Play
{
	/// <summary>
	/// Reads GalveLix.instance on every access, so after the finish bar reloads the scene and a new
	/// GalveLix instance exists (checked at 86), it names the current player and not the one from
	/// before.
	/// </summary>
	protected static PlayerController player { get { return GalveLix.instance.player; } }
	/// <summary>
	/// Like player, this follows the current GalveLix instance. The probabilities set through it
	/// apply only to the scene now loaded.
	/// </summary>
	protected static ObstacleManager obstacles { get { return GalveLix.instance.obstacleManager; } }
	/// <summary>
	/// Tests match the "path: text" lines in this output, for example "InstrumentPanel/Cups/Text:
	/// 15".
	/// </summary>
	protected static string screen() { return cmd("screen"); }

	// a race on the vehicle with the tutorial off, started by the Start button; the road gets no random obstacles
	// unless asked (the inspector's overrideProbabilities with every probability 0)
	protected static void race(string vehicle = "FormulaOne", bool randomObstacles = false)
	{
		// A fixed seed makes the Random draws that follow the same from run to run. The same seed
		// and the same steps give the same race.
		UnityEngine.Random.InitState(7);
		SettingManager m = SettingManager.instance;
		m.init(1.2f);
		m.tutorialEnabled = false;
		// The vehicle goes on the owned list before it is chosen, in the same order the saving
		// tests use.
		m.addVehicle(vehicle);
		m.vehicle = vehicle;
		cmd("load main");
		cmd("run 1"); // a click is taken 0.65 s after the last one (MenuPanel.invalidateEvent)
		// The overrides go after "load main" because obstacles reads the ObstacleManager of the
		// scene just loaded.
		if (!randomObstacles)
		{
			ObstacleManager o = obstacles;
			o.overrideProbabilities = true;
			o.concreteProbability = o.reductionProbability = o.oilPuddleProbability = o.bonusProbability = 0f;
			o.boostProbability = o.powerUpProbability = o.spareProbability = o.subjectDatameControlProbability = 0f;
		}
		cmd("click StartGameButton");
		cmd("run 1");
	}

	// an obstacle of the game's own making, dz ahead of the car in lane x
	protected static GameObject ahead(GameObject go, float x, float dz)
	{
		go.transform.position = new Vector3(x, 0f, player.transform.position.z - dz);
		return go;
	}

	protected static void crash()
	{
		ahead(obstacles.createConcrete(1f, true), player.transform.position.x, 8f);
		cmd("run 0.5");
	}
}

public class RaceTests : RaceBase
{
	[Fact]
	public void coldStartShowsTitleAndPlacesSavedVehicle()
	{
		// These settings are saved with flush before restart, so the cold start has to read the
		// Bus and the sound setting back from storage.
		SettingManager.instance.init(1.2f);
		SettingManager.instance.addVehicle("Bus");
		SettingManager.instance.vehicle = "Bus";
		SettingManager.instance.soundEnabled = false;
		SettingManager.instance.flush();
		restart();
		cmd("load main");
		cmd("run 0.5");
		string s = screen();
		Assert.Contains("panels: StartMenuBar", s);
		Assert.Contains("TitlePanel", s);
		// Before Start is clicked, the car behind the title drives by itself.
		Assert.True(player.isAutomatic);
		Assert.Equal("Bus", player.vehicle.name);
		// With soundEnabled false, the mixer is on the settings panel's musicOnly snapshot, yet
		// the menu theme still plays.
		Assert.Same(GalveLix.instance.mainMenu.settingsPanel.musicOnly, UnityEngine.Audio.AudioMixerSnapshot.current);
		Assert.True(GalveLix.instance.menuTheme.isPlaying);
	}

	[Fact]
	public void startButtonStartsRaceAndAfterFinishRacesAtOnce()
	{
		race();
		Assert.False(player.isAutomatic);
		Assert.DoesNotContain("StartMenuBar", screen());
		crash();
		cmd("run 3.5");
		GalveLix first = GalveLix.instance;
		cmd("click FinishMenuBar/ContentLayout/Buttons/StartGameButton");
		cmd("run 2");
		// A different GalveLix instance shows that the finish bar's Start loads the scene again.
		Assert.NotSame(first, GalveLix.instance);
		Assert.False(player.isAutomatic);
		Assert.DoesNotContain("StartMenuBar", screen());
		float z = player.transform.position.z;
		cmd("run 1");
		// More than 10 units of travel in one second shows that the new race is running and not
		// parked or crashed.
		Assert.True(player.transform.position.z < z - 10f);
	}

	[Fact]
	public void steeringMovesCarAndHudShowsDistanceAndGears()
	{
		race();
		// A negative axis steers toward +x, as the message at 101 states.
		cmd("axis -1");
		cmd("run 0.3");
		float x = player.transform.position.x;
		Assert.True(x > 0.5f, "axis left moves the car to +x: " + x);
		cmd("axis 0");
		cmd("run 0.5");
		x = player.transform.position.x;
		cmd("hold 1000 100");
		cmd("run 0.5");
		cmd("release");
		Assert.True(player.transform.position.x < x - 0.5f, "the mouse held right moves it back: " + player.transform.position.x);
		// speedScore is compared after six seconds of straight driving, when a gear change should
		// have raised it by more than 8.
		float speed = player.speedScore;
		cmd("run 6");
		Assert.True(player.speedScore > speed + 8f, "a gear up: " + speed + " -> " + player.speedScore);
		string s = screen();
		// The HUD shows distance / 500 with "0.##", which drops trailing zeros: a distance of 1234
		// shows "2.47 km", and 250 shows "0.5 km".
		Assert.Contains("InstrumentPanel/Distance/Text: " + (player.distance / 500f).ToString("0.##") + " km", s);
		Assert.Contains("InstrumentPanel/Speed/Text: " + Math.Round(player.speedScore, 1), s);
	}

	[Fact]
	public void scrapingTheWallPinsTheCarThenExplodes()
	{
		race();
		cmd("axis 1");
		// Steps one frame at a time, for at most 100 frames, so the loop stops on the first frame
		// of wall contact.
		for (int i = 0; i < 100 && !player.isCollisioned; i++) cmd("frame");
		cmd("run 0.1");
		// Steering with axis 1 goes toward −x, and the wall holds the car between x = −6.2 and
		// −5.8.
		Assert.InRange(player.transform.position.x, -6.2f, -5.8f);
		Assert.Equal(1, player.scratchCount);
		Assert.True(player.isCollisioned);
		Assert.Contains(GalveLix.instance.sideWall.GetComponentsInChildren<SideWallItem>(), i => i.name == "SignCross");
		// Another 1.5 s pinned against the wall turns the scrape into a crash.
		cmd("run 1.5");
		Assert.Equal("crash", player.state);
	}

	[Fact]
	public void roadIsEndlessAndGetsObstacles()
	{
		race(randomObstacles: true);
		int made = 0;
		// Stops early if the car crashes. The loop keeps the largest number of
		// DestructibleObstacle objects seen at one time, because obstacles that were passed may
		// already be gone.
		for (int i = 0; i < 10 && player.state != "crash"; i++)
		{
			cmd("run 1");
			made = Math.Max(made, obstacles.GetComponentsInChildren<DestructibleObstacle>().Length);
		}
		Assert.True(made > 0);
		RoadElement[] road = GalveLix.instance.roadManager.GetComponentsInChildren<RoadElement>();
		// The road keeps exactly six elements, and none lies more than 60 units behind the car
		// (behind is +z), even after more than 100 units of distance.
		Assert.Equal(6, road.Length);
		foreach (RoadElement e in road) Assert.True(e.transform.position.z < player.transform.position.z + 60f);
		Assert.True(player.distance > 100f);
	}

	[Fact]
	public void crashShowsFinishBarAndSavesRecords()
	{
		race();
		// Three seconds of driving first lets the speed rise, so speed_top later exceeds 5000.
		cmd("run 3");
		crash();
		Assert.Equal("crash", player.state);
		// At the moment of the crash the finish bar is not shown yet; it appears within the next 3
		// s.
		Assert.DoesNotContain("FinishMenuBar", screen());
		cmd("run 3");
		Assert.Contains("FinishMenuBar", screen());
		// The saved top score may differ by one from convertDistanceToScore of the final distance,
		// to allow for rounding.
		Assert.InRange(PlayerPrefs.GetInt("score_top") - SocialDecorator.convertDistanceToScore(player.distance), -1, 1);
		Assert.True(PlayerPrefs.GetInt("speed_top") > 5000);
		Assert.Equal(1, SettingManager.instance.gameSessionCount);
		// The session count is already 1 in memory; "pause" sends the game to the background, and
		// that is when game_sessions is written.
		cmd("pause");
		Assert.Equal(1, PlayerPrefs.GetInt("game_sessions"));
	}

	[Fact]
	public void cupBonusesCountGoldInSequenceThenPlatinum()
	{
		race();
		List<string> kinds = new List<string>();
		for (int i = 0; i < 5; i++)
		{
			// createBonus is called while bonusProbability is 1, and the value is set back to 0 at
			// once so the road spawns no bonuses of its own.
			obstacles.bonusProbability = 1f;
			kinds.Add(ahead(obstacles.createBonus(), 0f, 10f).name);
			obstacles.bonusProbability = 0f;
			// 0.6 s lets the car reach each cup, placed 10 ahead, before the next cup is made.
			cmd("run 0.6");
		}
		Assert.Equal(new[] { "BonusGold", "BonusGold", "BonusGold", "BonusGold", "BonusPlatinum" }, kinds);
		Assert.Equal(15, SettingManager.instance.cups);
		cmd("run 2");
		Assert.Contains("InstrumentPanel/Cups/Text: 15", screen());
		cmd("pause");
		Assert.Equal(15, PlayerPrefs.GetInt("cups"));
	}

	[Fact]
	public void sparePickupGoesToWorkshopAndSpareBarShowsAfterRace()
	{
		SettingManager.instance.init(1.2f);
		SettingManager.instance.gameSessionOverall = 6; // spares come after 5 sessions
		SettingManager.instance.getGift();             // a second bar line only once a gift was taken
		race();
		int before = spares();
		obstacles.spareProbability = 1f;
		ahead(obstacles.createSpare(), 0f, 10f);
		obstacles.spareProbability = 0f;
		cmd("run 0.6");
		// One pickup adds 1, 2 or 4 parts to the total inventory.
		Assert.Contains(spares() - before, new[] { 1, 2, 4 });
		crash();
		cmd("run 3.5");
		Assert.Contains("SpareLine", screen());
	}

	/// <summary>
	/// Sums the counts of every cube, avatar and suspension id in the palettes' lists, so a pickup
	/// of any kind shows up as a rise.
	/// </summary>
	static int spares()
	{
		int n = 0;
		foreach (string[] items in new[] { dralaVio.CubePalette.cubeItems, dralaVio.SparePalette.avatarItems, dralaVio.SparePalette.suspensionItems })
			foreach (string id in items) n += dralaVio.SpareManager.instance.getSpareCount(id);
		return n;
	}

	[Theory]
	[InlineData("BabyCar")]       // Ram
	[InlineData("BathroomDuck")]  // Portal
	[InlineData("Buggy")]         // Explosive
	[InlineData("BugCar")]        // Weapon
	public void boosterCarriesTheCarPastAConcrete(string vehicle)
	{
		race(vehicle);
		obstacles.boostProbability = 1f;
		// The pickup is made from the car's own booster boostName, so it matches the vehicle in
		// each case.
		ahead(obstacles.createBoost(player.booster.boostName), 0f, 10f);
		obstacles.boostProbability = 0f;
		cmd("run 0.6");
		Assert.True(player.booster.isCharged);
		// The concrete is 20 ahead in lane 0, the same lane as the charged pickup.
		GameObject concrete = ahead(obstacles.createConcrete(1f, true), 0f, 20f);
		float z = concrete.transform.position.z;
		cmd("run 3"); // the portal's blinking takes 1.4 s
		Assert.NotEqual("crash", player.state);
		// Within 3 s the car is more than 10 units past the concrete and has not crashed.
		Assert.True(player.transform.position.z < z - 10f);
		Assert.Equal(player.booster is BoostWeapon, player.booster.isCharged); // the weapon keeps 2 of its 3 shots
	}

	[Theory]
	[InlineData("Bobsleigh")]      // Acceleration
	[InlineData("Bus")]            // Deceleration
	[InlineData("Chopper")]        // Fly
	[InlineData("DriverlessCar")]  // Passability
	public void powerUpPickupTakesEffect(string vehicle)
	{
		race(vehicle);
		obstacles.powerUpProbability = 1f;
		ahead(obstacles.createPowerUp(), 0f, 10f);
		obstacles.powerUpProbability = 0f;
		cmd("run 0.6");
		Assert.True(player.powerUp.isActive);
		// The power-up icon shows on the sensor panel while the power-up is active.
		Assert.True(GalveLix.instance.mainMenu.sensorPanel.transform.FindChild("PowerUpIcon").gameObject.activeInHierarchy);
		// The threshold is taken once the power-up is active. One second later, acceleration must
		// have raised it, and deceleration lowered it, by more than 0.4.
		float threshold = player.speedThreshold;
		cmd("run 1");
		PowerUp p = player.powerUp;
		if (p is PowerUpAcceleration) Assert.True(player.speedThreshold > threshold + 0.4f);
		if (p is PowerUpDeceleration) Assert.True(player.speedThreshold < threshold - 0.4f);
		if (p is PowerUpFly)
		{
			// In flight the vehicle model is lifted more than 2 units above its parent, and a
			// concrete in its lane does not crash it.
			Assert.True(player.vehicle.localPosition.y > 2f);
			crash();
			Assert.NotEqual("crash", player.state);
			// a subject group's concrete lies ahead in the car's lane
			obstacles.subjectDatameControlProbability = 1f;
			Transform subject = obstacles.createSubject().transform;
			Vector3 concrete = subject.FindChild("ObstacleConcrete").localPosition;
			// The group is shifted by its concrete's local offset so the concrete itself lands in
			// the car's lane, 8 ahead. Car x = 0 and concrete at local (1.5, 0, 2) give the group
			// x = −1.5 and dz = 10. For an unrotated, unscaled group, the concrete ends up at x =
			// 0, 8 ahead.
			ahead(subject.gameObject, player.transform.position.x - concrete.x, 8f + concrete.z);
			cmd("run 0.5");
			Assert.NotEqual("crash", player.state);
		}
		if (p is PowerUpPassability)
		{
			ahead(oil(), 0f, 10f);
			cmd("run 0.6");
			// With passability, the oil leaves the state "indefinite" instead of "uncontrollable"
			// (compare 299).
			Assert.Equal("indefinite", player.state);
		}
		// After another 15 s the power-up has run out.
		cmd("run 15");
		Assert.False(p.isActive);
	}

	static GameObject oil()
	{
		// Same pattern as the other pickups: the probability is 1 only for this createOilPuddle
		// call.
		obstacles.oilPuddleProbability = 1f;
		GameObject go = obstacles.createOilPuddle();
		obstacles.oilPuddleProbability = 0f;
		return go;
	}

	[Fact]
	public void waterSlowsOilSpinsBarrierBreaks()
	{
		race();
		float threshold = player.speedThreshold;
		obstacles.reductionProbability = 1f;
		ahead(obstacles.createReduction(), 0f, 10f);
		obstacles.reductionProbability = 0f;
		cmd("run 0.6");
		// The water obstacle lowers speedThreshold.
		Assert.True(player.speedThreshold < threshold);
		GameObject barrier = ahead(obstacles.createBarrier(), 0f, 10f);
		cmd("run 0.6");
		// Hitting the barrier turns on its "Broken" child and does not end the race.
		Assert.True(barrier.transform.FindChild("Broken").gameObject.activeSelf);
		Assert.NotEqual("crash", player.state);
		ahead(oil(), 0f, 10f);
		cmd("run 0.5");
		Assert.Equal("uncontrollable", player.state);
		cmd("run 2");
		// The spin from the oil ends within 2 s, and control comes back.
		Assert.Equal("indefinite", player.state);
	}

	// with fewer than 15 cups the coins button is refused
	[Theory]
	[InlineData(20, true)]
	[InlineData(5, false)]
	public void continueBarLetsTheRaceGoOnFor15Cups(int cups, bool goesOn)
	{
		PlayerPrefs.SetInt("score_top", 100); // a record of 500 m
		SettingManager.instance.init(1.2f);
		SettingManager.instance.cups = cups;
		race();
		// Drives in half-second steps, for at most 20 s, until the car reaches 400 or crashes
		// early; then crash() ends the run.
		for (int i = 0; i < 40 && player.distance < 400f && player.state != "crash"; i++) cmd("run 0.5");
		crash();
		cmd("run 3.5");
		Assert.Contains("ContinueLine", screen());
		Assert.Contains("Continue the race?", screen());
		// A click that is taken returns an empty string; a refused click returns some other text.
		Assert.Equal(goesOn, cmd("click CoinsButton") == "");
		// Continuing costs 15 cups: 20 becomes 5, while 5 stays 5 when the click is refused.
		Assert.Equal(goesOn ? cups - 15 : cups, SettingManager.instance.cups);
		if (!goesOn) return;
		cmd("run 7"); // concretes explode after 1 s, the pieces fly together in 4 s
		// A resumed race is a normal race again: free state, no finish bar, pause button visible,
		// manual control, and more than 20 units covered in a second.
		Assert.Equal("indefinite", player.state);
		Assert.DoesNotContain("FinishMenuBar", screen());
		Assert.True(GalveLix.instance.mainMenu.instrumentPanel.pauseButton.activeSelf);
		Assert.False(player.isAutomatic);
		float z = player.transform.position.z;
		cmd("run 1");
		Assert.True(player.transform.position.z < z - 20f);
	}

	// the ad button: with a video the race goes on; without one (the ad service not started) the finish bar stays;
	// either way the sound comes back
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void continueBarAdsButtonContinuesByVideoOnly(bool video)
	{
		PlayerPrefs.SetInt("score_top", 100);
		SettingManager.instance.init(1.2f);
		// Only the video case goes through the boot scene first.
		if (video) { cmd("load boot"); cmd("run 4"); }
		race();
		for (int i = 0; i < 40 && player.distance < 400f && player.state != "crash"; i++) cmd("run 0.5");
		crash();
		cmd("run 3.5");
		// The ad button takes the click in both cases; the result shows only after it.
		Assert.Equal("", cmd("click AdsButton"));
		cmd("run 7");
		Assert.Equal(video ? "indefinite" : "crash", player.state);
		Assert.Equal(!video, screen().Contains("FinishMenuBar"));
		// Whatever the outcome, the mixer is not left on the silence snapshot.
		Assert.NotSame(GalveLix.instance.mainMenu.settingsPanel.silence, UnityEngine.Audio.AudioMixerSnapshot.current);
	}

	[Fact]
	public void pauseByTapEscapeAndBackground()
	{
		race();
		cmd("tap 640 700");
		// A tap low on the screen opens the pause menu and stops time.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("PauseMenuPanel", screen());
		cmd("tap 640 300");
		// A tap higher up closes it, and time runs again.
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("PauseMenuPanel", screen());
		cmd("key Escape");
		Assert.Equal(0f, Time.timeScale);
		cmd("key Escape");
		Assert.Equal(1f, Time.timeScale);
		cmd("pause");
		// Sending the game to the background pauses both the game and audio.
		Assert.True(GalveLix.instance.pauseGame);
		Assert.True(AudioListener.pause);
		cmd("resume");
		// After resume, a tap brings the game out of pause.
		cmd("tap 640 300");
		Assert.False(GalveLix.instance.pauseGame);
	}

	[Fact]
	public void roadMarkersStartGateKmLapsAndRecordGate()
	{
		PlayerPrefs.SetInt("score_top", 60); // a record of 300 m
		race();
		Assert.Contains("RoadElement_start/Canvas/Text: START", screen());
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < 20; i++)
		{
			cmd("run 1");
			// Every trimmed screen line is collected over 20 s, because each marker shows only
			// while its road element is in view.
			foreach (string line in screen().Split('\n')) seen.Add(line.Trim());
		}
		Assert.Contains("RoadElement_record/Canvas/Text: NEW RECORD", seen);
		Assert.Contains("RoadElement_lap/Canvas/Text: 1 km", seen);
		Assert.Contains(seen, l => l.StartsWith("Reminder") && l.EndsWith("NEW RECORD"));
	}

	[Fact]
	public void tutorialSlidesThenItsEndThenOff()
	{
		// No settings are initialised here, so the tutorial is on, as on a first run (see 484).
		cmd("load main");
		cmd("run 1");
		cmd("click StartGameButton");
		cmd("run 3");
		Assert.Contains("Steer left and right to dodge", screen());
		cmd("run 5");
		cmd("axis 1");
		// A short steer between the slides.
		cmd("run 0.2");
		cmd("axis 0");
		cmd("run 3");
		Assert.Contains("Careful: you have no brakes!", screen());
		cmd("run 8");
		Assert.Contains("Hit water barrels to slow down", screen());
		crash();
		cmd("run 3.5");
		Assert.Contains("Tutorial done! Now race for real", screen());
		// The tutorial turns itself off once its end is shown, and the normal finish bar follows.
		Assert.False(SettingManager.instance.tutorialEnabled);
		Assert.Contains("FinishMenuBar", screen());
	}

	[Fact]
	public void questStartsIsSavedShownAdvancedAndPays()
	{
		SettingManager.instance.init(1.2f);
		// A high overall session count, so that quests can be offered.
		SettingManager.instance.gameSessionOverall = 10;
		race();
		// Crashes and restarts from the finish bar, up to 10 times, until a quest appears.
		for (int i = 0; i < 10 && SettingManager.instance.quest == null; i++)
		{
			crash();
			cmd("run 3.5");
			if (SettingManager.instance.quest != null) break;
			cmd("click FinishMenuBar/ContentLayout/Buttons/StartGameButton");
			cmd("run 2");
		}
		Quest started = SettingManager.instance.quest;
		Assert.NotNull(started);
		// "pause" saves the quest, so after restart and init the same quest comes back, with the
		// same description.
		cmd("pause");
		restart();
		SettingManager.instance.init(1.2f);
		Assert.Equal(started.name, SettingManager.instance.quest.name);
		Assert.Equal(started.getDesciption(), SettingManager.instance.quest.getDesciption());

		// The quest is one cup short of finishing (14 of 15), so the single cup below finishes it.
		SettingManager.instance.quest = QuestFactory.restore("CollectCupQuest", "<quest><count>14</count><overall>15</overall></quest>");
		PlayerPrefs.SetInt("score_top", 100000); // no record this time: the finish bar comes at once
		PlayerPrefs.SetInt("speed_top", 100000);
		race();
		obstacles.bonusProbability = 1f;
		ahead(obstacles.createBonus(), 0f, 10f);
		obstacles.bonusProbability = 0f;
		cmd("run 0.6");
		Assert.True(SettingManager.instance.quest.isFinished());
		crash();
		cmd("run 3.5");
		// The settings panel is opened and closed with Escape before the quest line is checked;
		// the line is still shown after that.
		cmd("click SettingsButton");
		cmd("run 1");
		cmd("key Escape");
		cmd("run 1");
		Assert.Contains("QuestLine/ContentLayout/Text: Collect cups <color=white>15/15</color>", screen());
		int cups = SettingManager.instance.cups;
		cmd("click QuestLine/ContentLayout/YesButton");
		cmd("run 4");
		// Taking the reward clears the quest and pays 10 to 30 cups.
		Assert.Null(SettingManager.instance.quest);
		Assert.InRange(SettingManager.instance.cups - cups, 10, 30);
	}
}
