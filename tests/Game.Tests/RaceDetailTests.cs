// Details of the race past the plain run: power-ups and full lanes on the road, the FormulaTwo quest's pit stop, slow
// motion, friend gates, the stadiums, special vehicles, invulnerability, reassembly, pedestrians. The Continue bar is
// RaceTests.continueBarLetsTheRaceGoOnFor15Cups and the new-record gate RaceTests.roadMarkersStartGateKmLapsAndRecordGate.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using galveLix;
using Xunit;

public class RaceDetailTests : RaceBase
{
	static List<string> onRoad(Component under)
	{
		List<string> names = new List<string>();
		foreach (Transform t in under.transform) if (t.gameObject.activeSelf) names.Add(t.name);
		return names;
	}

	// only for a vehicle that carries a power-up: picking one up activates it
	[Theory]
	[InlineData("Chopper", true)]
	[InlineData("FormulaOne", false)]
	public void powerUpsAppearOnTheRoad(string vehicle, bool carriesOne)
	{
		race(vehicle);
		obstacles.powerUpProbability = 1f;
		bool seen = false;
		for (int i = 0; i < 10 && !seen; i++)
		{
			cmd("run 1");
			seen = onRoad(obstacles).Contains("PowerUp");
		}
		Assert.Equal(carriesOne, seen);
	}

	// a concrete, water barrels, oil and a spare take the four lanes: a bonus rolled too is not made, and the
	// element goes back to the pool once the car has passed it
	[Fact]
	public void roadElementWithEveryLaneTakenIsMadeAndCollected()
	{
		race();
		for (int i = 0; i < 10 && player.speedScore <= 55f; i++) cmd("run 0.5"); // water barrels come above 55
		SettingManager.instance.gameSessionOverall = 6; // spares after 5 races
		ObstacleManager o = obstacles;
		o.concreteProbability = o.reductionProbability = o.oilPuddleProbability = o.spareProbability = o.bonusProbability = 1f;
		o.hasObstacleReduction = o.hasOilPuddle = o.hasSpare = o.hasBonus = false;
		RoadManager road = GalveLix.instance.roadManager;
		road.addItem(true);
		RoadElement element = null;
		foreach (RoadElement e in road.GetComponentsInChildren<RoadElement>())
			if (element == null || e.transform.localPosition.z < element.transform.localPosition.z) element = e;
		List<string> made = onRoad(obstacles);
		foreach (string name in new[] { "ObstacleConcrete", "ObstacleReduction", "OilPuddle", "BonusSpare" }) Assert.Contains(name, made);
		Assert.DoesNotContain("BonusGold", made);

		// pooled, and a new element takes its place
		int count = road.GetComponentsInChildren<RoadElement>().Length;
		UnityEngine.Object.FindObjectOfType<ObjectCollector>().OnTriggerExit(element.GetComponent<Collider>());
		Assert.Equal(count, road.GetComponentsInChildren<RoadElement>().Length);
	}

	[Fact]
	public void formulaTwoQuestIsMadeAndPlacesItsPitStop()
	{
		race("FormulaTwo");
		UnityEngine.Random.InitState(1); // first value below 0.35: the vehicle's own quest
		Assert.True(UnityEngine.Random.value < 0.35f);
		UnityEngine.Random.InitState(1);
		Quest quest = QuestFactory.create("FormulaTwoQuest");
		Assert.IsType<FormulaTwoQuest>(quest);
		SettingManager.instance.quest = quest;
		GameObject pit = null;
		for (int i = 0; i < 10 && pit == null; i++)
		{
			cmd("run 1");
			foreach (PitStopController p in obstacles.GetComponentsInChildren<PitStopController>()) pit = p.gameObject;
		}
		Assert.NotNull(pit);
		ahead(pit, 0f, 10f);
		cmd("run 0.6");
		Assert.Contains("1/25", quest.getDesciption());

		// not every stage gets one
		List<GameObject> drawn = new List<GameObject>();
		for (int i = 0; i < 12; i++) drawn.Add(quest.getRoadObject(null));
		Assert.Contains(null, drawn);
	}

	[Fact]
	public void slowMotionAskedAgainEndsAtFullSpeed()
	{
		race();
		crash(); // a first run is a new record: slow motion
		Assert.True(Time.timeScale < 1f);
		GalveLix.instance.slowMotion.activate();
		cmd("run 8");
		Assert.InRange(Time.timeScale, 1f, 1.02f); // the curve ends at 1.01
	}

	// a signed-in player with three friends on the distance board, at 300, 500 and 700 m
	class Friends : ISocialPlatform, ILocalUser, ILeaderboard
	{
		class Friend : IUserProfile, IScore
		{
			public string userName { get; set; }
			public string id { get { return userName; } }
			public string userID { get { return userName; } }
			public long value { get; set; }
		}

		readonly Friend[] _friends = { new Friend { userName = "Ann", value = 60 }, new Friend { userName = "Bob", value = 100 }, new Friend { userName = "Cid", value = 140 } };
		public ILocalUser localUser { get { return this; } }
		public void ReportScore(long score, string board, Action<bool> callback) { callback(true); }
		public ILeaderboard CreateLeaderboard() { return this; }
		public void ShowLeaderboardUI() { }
		public string userName { get { return "Me"; } }
		public string id { get; set; }
		public void Authenticate(Action<bool> callback) { callback(true); }
		public void LoadFriends(Action<bool> callback) { callback(true); }
		public IUserProfile[] friends { get { return _friends; } }
		public bool authenticated { get { return true; } }
		public void SetUserFilter(string[] userIDs) { }
		public void LoadScores(Action<bool> callback) { callback(true); }
		public IScore[] scores { get { return _friends; } }
	}

	[Fact]
	public void roadMarksEachFriendItPasses()
	{
		ISocialPlatform before = Social.Active;
		try
		{
			race();
			cmd("platform Android");
			Social.Active = new Friends();
			SocialDecorator.instance.loadFriends();
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < 20; i++)
			{
				cmd("run 1");
				foreach (string line in screen().Split('\n')) seen.Add(line.Trim());
			}
			foreach (string name in new[] { "Ann", "Bob", "Cid" }) Assert.Contains("RoadElement_record/Canvas/Text: " + name, seen);
		}
		finally { Social.Active = before; }
	}

	[Fact]
	public void bothStadiumsShow()
	{
		race();
		RoadManager road = GalveLix.instance.roadManager;
		road.overrideProbabilities = true;
		road.avenueProbability = road.crossProbability = road.railwayProbability = 0f;
		road.stadiumProbability = 1f;
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < 40 && seen.Count < 2; i++)
		{
			cmd("run 1");
			foreach (string n in onRoad(road)) if (n.StartsWith("RoadElement_stadium_")) seen.Add(n);
		}
		Assert.Equal(new[] { "RoadElement_stadium_1", "RoadElement_stadium_2" }, new SortedSet<string>(seen));
	}

	[Fact]
	public void trojanHorseCanBePlacedAndDriven()
	{
		TextWriter stdout = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			race("TrojanHorse");
			cmd("run 2");
		}
		finally { System.Console.SetOut(stdout); }
		Assert.Equal("TrojanHorse", player.vehicle.name);
		Assert.DoesNotContain("[Exception]", log.ToString());
		Assert.True(player.distance > 30f);
	}

	// invulnerable (as the Fly power-up makes it), a car passes a concrete on either collider: the long one of a long vehicle too
	[Theory]
	[InlineData("FormulaOne")]
	[InlineData("Bus")]
	public void invulnerableCarPassesAConcrete(string vehicle)
	{
		race(vehicle);
		player.isInvulnerable = true;
		crash();
		Assert.NotEqual("crash", player.state);
		player.isInvulnerable = false;
		crash();
		Assert.Equal("crash", player.state);
	}

	// a small robot (no market vehicle has one yet) on the road: its track wheels turn
	[Fact]
	public void smallRobotDrivesOnItsTrack()
	{
		race();
		GameObject robot = new GameObject("SmallRobot");
		robot.SetActive(false);
		foreach (string part in new[] { "Body", "TrackBack", "TrackBack/Wheel_1", "TrackBack/Wheel_2", "StateRoad" })
		{
			string[] path = part.Split('/');
			Transform parent = path.Length > 1 ? robot.transform.FindChild(path[0]) : robot.transform;
			new GameObject(path[path.Length - 1]).transform.SetParent(parent, false);
		}
		robot.transform.FindChild("TrackBack").gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		robot.transform.FindChild("StateRoad").gameObject.AddComponent<ParticleSystem>();
		robot.AddComponent<SmallRobotController>();
		robot.SetActive(true);
		player.vehicle = robot.transform;
		cmd("run 1");
		Assert.NotEqual(Quaternion.identity, robot.transform.FindChild("TrackBack/Wheel_1").localRotation);
		Assert.True(player.distance > 10f);
	}

	// the race goes on after a crash: the car's pieces fly together into their own pose, a turned one too
	[Fact]
	public void continuedRaceReassemblesTheCarInItsOwnPose()
	{
		Transform body = Resources.Load<GameObject>("Vehicles/FormulaOneRigid").transform.FindChild("Body");
		Quaternion turned = Quaternion.AngleAxis(30f, Vector3.up);
		body.localRotation = turned;
		try
		{
			race();
			crash();
			cmd("run 3.5");
			GalveLix.instance.continueRace(); // the Continue bar's buttons
			cmd("run 7");
			Assert.Equal("indefinite", player.state);
			Assert.InRange(Quaternion.Angle(turned, player.vehicleRigid.FindChild("Body").localRotation), 0f, 0.1f);
		}
		finally { body.localRotation = Quaternion.identity; }
	}

	// pedestrians by the road: some watch the car as they appear, and after 2.5 s they too hop and walk
	[Fact]
	public void pedestriansWatchTheCarAWhileThenHop()
	{
		race();
		List<Transform> avatars = new List<Transform>();
		for (int i = 0; i < 10; i++)
		{
			GameObject pedestrian = new GameObject("Pedestrian");
			pedestrian.SetActive(false);
			GameObject avatar = new GameObject("Avatar");
			avatar.transform.SetParent(pedestrian.transform, false);
			pedestrian.AddComponent<PedestrianController>();
			pedestrian.SetActive(true);
			avatars.Add(avatar.transform);
		}
		cmd("run 0.5");
		int hopping = avatars.FindAll(a => a.localPosition != Vector3.zero).Count;
		Assert.InRange(hopping, 1, 9);
		cmd("run 2.5");
		Assert.All(avatars, a => Assert.NotEqual(Vector3.zero, a.localPosition));
	}
}
