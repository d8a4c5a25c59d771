// The teaser scenario and the test scene.
using System;
using System.IO;
using galveLix;
using UnityEngine;
using Xunit;

public class ToolingTests : Play
{
	static PlayerController player { get { return GalveLix.instance.player; } }

	[Fact]
	public void teaserRunsItsTimedEvents()
	{
		cmd("load teaser");
		cmd("run 5.9");
		Assert.DoesNotContain("autopilot", cmd("status"));
		Assert.DoesNotContain("StartMenuBar", cmd("screen"));
		float cruising = player.speedScore;

		// slow-downs at 6.06 and 7.73 s
		cmd("run 4");
		Assert.True(player.speedScore < cruising - 4f);
		Assert.Contains("InstrumentPanel/Cups/Text: 0", cmd("screen"));
		// a cup at 17.3 s, the crash at 22.76 s
		cmd("run 8");
		Assert.Contains("InstrumentPanel/Cups/Text: 1", cmd("screen"));
		Assert.Equal("indefinite", player.state);
		cmd("run 5");
		Assert.Equal("crash", player.state);
	}

	[Fact]
	public void teaserButtonsDoTheSameByHand()
	{
		cmd("load teaser");
		cmd("run 3");
		float cruising = player.speedScore;
		cmd("click SlowDownButton");
		cmd("run 2");
		Assert.True(player.speedScore < cruising - 1f);

		cmd("click BonusButton");
		cmd("run 0.5");
		Assert.Contains("InstrumentPanel/Cups/Text: 1", cmd("screen"));

		cmd("click OilPuddleButton");
		Assert.Equal("uncontrollable", player.state);
		cmd("click CrashButton");
		cmd("run 1");
		Assert.Equal("crash", player.state);
	}

	// The test scene shows its results in the log only.
	[Fact]
	public void testSceneLogsTheVehicleTableAndRoundTripsThePool()
	{
		TextWriter stdout = System.Console.Out;
		bool debug = global::Console.DEBUG;
		StringWriter log = new StringWriter();
		try
		{
			System.Console.SetOut(log);
			cmd("debug 1");
			cmd("load test");
			cmd("frame");
		}
		finally
		{
			System.Console.SetOut(stdout);
			global::Console.DEBUG = debug;
		}
		Assert.Contains("Vehicles: 31", log.ToString());
		Assert.Contains("\nBobsleigh\tWinter\t0.25\t1\tNormal\t-\tPowerUpAcceleration\n", log.ToString());
		Assert.Contains("\nMotorcycle\tNight\t0.25\t1\tNormal\tBoostRam\t-\n", log.ToString());

		// the broken car is pushed backwards
		cmd("run 0.5");
		Rigidbody body = GameObject.Find("TestScene/FormulaOneRigid/Body").GetComponent<Rigidbody>();
		Assert.True(body.velocity.z < -1f);

		// one copy went round the pool five times and was kept out at the end
		int copies = 0;
		foreach (GameObject root in StandIn.Roots())
		{
			if (root.name == "ObstacleReduction")
			{
				copies++;
				Assert.False(root.activeSelf);
			}
		}
		Assert.Equal(1, copies);
	}
}
