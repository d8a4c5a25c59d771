// Quest and QuestFactory: how quests are made by name and how a saved quest comes back.
using System;
using System.Collections.Generic;
using galveLix;
using Xunit;

public class QuestTests : Play
{
	const string Shared = "CollectCupQuest CrashVehicleQuest DriveDistanceQuest DriveOilPuddleQuest FlyDistanceQuest HitBarrierQuest HitWaterBarrelQuest ScratchVehicleQuest";

	[Theory]
	[InlineData("HitBarrierQuest", "<quest><count>7</count><overall>30</overall></quest>", false)]
	[InlineData("FormulaTwoQuest", "<quest><count>25</count><overall>25</overall></quest>", true)]
	public void savedQuestComesBackAsItWas(string name, string xml, bool finished)
	{
		Quest quest = QuestFactory.restore(name, xml);
		Assert.Equal(name, quest.name);
		Assert.Equal(finished, quest.isFinished());
		Quest again = QuestFactory.restore(quest.name, quest.ToXMLString());
		Assert.Equal(quest.GetType(), again.GetType());
		Assert.Equal(quest.getDesciption(), again.getDesciption());
		Assert.Equal(finished, again.isFinished());
	}

	[Fact]
	public void restoreOfAnUnknownNameThrows()
	{
		Assert.Throws<KeyNotFoundException>(() => QuestFactory.restore("BuggyQuest", "<quest><count>0</count><overall>0</overall></quest>"));
	}

	[Fact]
	public void createTakesTheNamedQuestOrASharedOne()
	{
		Assert.IsType<HitBarrierQuest>(QuestFactory.create("HitBarrierQuest"));
		Assert.Contains("Quest:HitBarrierQuest:Start", string.Join("|", GameAnalyticsSDK.GameAnalytics.events));

		// a name no table knows: a random shared quest
		Quest other = QuestFactory.create("BusQuest");
		Assert.Contains(other.name, Shared.Split(' '));
		Assert.Equal(other.name, other.GetType().Name);

		// a vehicle quest at a draw of 0.35 or more: a shared one instead (below 0.35: RaceDetailTests.formulaTwoQuestIsMadeAndPlacesItsPitStop)
		for (int seed = 0; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			if (UnityEngine.Random.value < 0.35f) continue;
			UnityEngine.Random.InitState(seed);
			Quest q = QuestFactory.create("FormulaTwoQuest");
			Assert.Contains(q.name, Shared.Split(' '));
			break;
		}
	}
}
