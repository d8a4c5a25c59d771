// Rules of the workshop's data: the inventory (SpareManager), the saved builds (SlotManager), the build's JSON
// (Matrix), and the key the race's Slot_1 reads (SlotVehicleController).
using System;
using System.Collections.Generic;
using dralaVio;
using galveLix;
using UnityEngine;
using Xunit;

public class WorkshopDataTests : Play
{
	/// <summary>
	/// Blueprint and Part mirror the fields of the build's JSON. JsonUtility needs them to be
	/// [Serializable], with public fields.
	/// </summary>
	[Serializable]
	class Blueprint { public string name; public Part[] particles; }
	[Serializable]
	class Part { public string id; public Spare.ItemType type; public Vector3 position; public Quaternion rotation; }

	static Blueprint read(string json) { return JsonUtility.FromJson<Blueprint>(json); }

	static string blueprint(params Part[] parts) { return JsonUtility.ToJson(new Blueprint { name = "Test", particles = parts }); }

	static Part part(string id, Spare.ItemType type, int x, int y, int z)
	{
		// Positions come from Workshop.getCellPosition, so each part sits on a grid cell, with no
		// rotation.
		return new Part { id = id, type = type, position = Workshop.getCellPosition(x, y, z), rotation = Quaternion.identity };
	}

	[Fact]
	public void sparesNeverFallBelowZeroAndAreKeptAcrossRestarts()
	{
		SpareManager.instance.init();
		SpareManager.instance.addSpare("Red", 3);
		SpareManager.instance.addSpare("Blue", 2);
		// Removing 5 from 2 stops at 0 instead of going negative; a later +1 then gives 1.
		SpareManager.instance.addSpare("Blue", -5);
		Assert.Equal(0, SpareManager.instance.getSpareCount("Blue"));
		SpareManager.instance.addSpare("Blue", 1);
		SpareManager.instance.addSpare("Aqua", 1);
		SpareManager.instance.addSpare("Aqua", -1);
		SpareManager.instance.flush();

		restart();
		// not read yet: a flush must not wipe the saved inventory
		SpareManager.instance.flush();
		SpareManager.instance.init();
		Assert.Equal(3, SpareManager.instance.getSpareCount("Red"));
		Assert.Equal(1, SpareManager.instance.getSpareCount("Blue"));
		Assert.Equal(0, SpareManager.instance.getSpareCount("Aqua"));
		// An id that was never added counts as 0.
		Assert.Equal(0, SpareManager.instance.getSpareCount("Lemon"));
	}

	[Fact]
	public void sparePacksAddTheirPartsAndAreSaved()
	{
		SpareManager.instance.initDefaults();
		SpareManager.instance.addSparePack("sparePack_3");
		// An unknown pack name adds nothing, and getSparePack returns it empty.
		SpareManager.instance.addSparePack("noSuchPack");
		Assert.Empty(SpareManager.instance.getSparePack("noSuchPack"));

		restart();
		SpareManager.instance.init();
		// No flush is called in this test, yet the pack's counts are read back after restart and
		// init.
		Assert.Equal(18, SpareManager.instance.getSpareCount("Red"));
		Assert.Equal(12, SpareManager.instance.getSpareCount("Grey"));
		Assert.Equal(12, SpareManager.instance.getSpareCount("Wheel"));
		Assert.Equal(8, SpareManager.instance.getSpareCount("WheelMiddle"));
		Assert.Equal(2, SpareManager.instance.getSpareCount("FormulaOneAvatar"));
		Assert.Equal(1, SpareManager.instance.getSpareCount("YachtAvatar"));
	}

	[Fact]
	public void slotsAreSavedOnFlushEachUnderItsOwnKey()
	{
		SlotManager.instance.slotBlueprint = "one";
		Assert.Equal("one", SlotManager.instance.slotBlueprint);
		// Setting the blueprint writes nothing to PlayerPrefs until flush.
		Assert.False(PlayerPrefs.HasKey("workshop.Slot_1"));
		SlotManager.instance.index = 2;
		// Changing index selects another slot; a slot that was never set reads as empty.
		Assert.Equal("", SlotManager.instance.slotBlueprint);
		SlotManager.instance.slotBlueprint = "two";
		SlotManager.instance.flush();
		Assert.Equal("one", PlayerPrefs.GetString("workshop.Slot_1"));
		Assert.Equal("two", PlayerPrefs.GetString("workshop.Slot_2"));

		restart();
		// After restart, slot 1 is selected again, with its saved build.
		Assert.Equal(1, SlotManager.instance.index);
		Assert.Equal("one", SlotManager.instance.slotBlueprint);
	}

	[Fact]
	public void defaultBuildIsARedChassisOnFourWheelsWithADriverInsideTheGrid()
	{
		SlotManager.instance.initDefaults();
		Blueprint b = read(SlotManager.instance.slotBlueprint);
		Dictionary<string, int> ids = new Dictionary<string, int>();
		HashSet<Vector3> cells = new HashSet<Vector3>();
		foreach (Part p in b.particles)
		{
			// Counts the parts per id. cells.Add fails on a second part in the same cell, so no
			// two parts may share a cell.
			ids[p.id] = (ids.ContainsKey(p.id) ? ids[p.id] : 0) + 1;
			Assert.True(cells.Add(p.position));
			Assert.InRange(p.position.x, 0f, Matrix.XDimension * Workshop.CellSize);
			Assert.InRange(p.position.y, 0f, Matrix.YDimension * Workshop.CellSize);
			Assert.InRange(p.position.z, 0f, Matrix.ZDimension * Workshop.CellSize);
		}
		Assert.Equal(18, ids["Red"]);
		Assert.Equal(4, ids["Wheel"]);
		Assert.Equal(1, ids["FormulaOneAvatar"]);
		// Only three ids in the default build: 18 Red, 4 Wheel and 1 FormulaOneAvatar.
		Assert.Equal(3, ids.Count);
	}

	[Fact]
	public void matrixJsonRoundTripKeepsEveryPart()
	{
		cmd("load Workshop");
		// One frame after the load, Workshop.instance and its matrix exist.
		cmd("frame");
		Matrix matrix = Workshop.instance.matrix;
		Part wheel = part("Wheel", Spare.ItemType.Suspension, 2, 1, 2);
		// The wheel is turned, so the round trip has to keep a rotation that is not the identity.
		wheel.rotation = Quaternion.FromToRotation(Vector3.up, Vector3.left);
		string json = blueprint(part("Blue", Spare.ItemType.Cube, 3, 1, 2), wheel, part("BusAvatar", Spare.ItemType.Avatar, 3, 2, 2));
		matrix.fromJsonString(json);
		Assert.Equal(3, matrix.count);

		Blueprint back = read(matrix.toJsonString());
		Blueprint sent = read(json);
		Assert.Equal(3, back.particles.Length);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(sent.particles[i].id, back.particles[i].id);
			Assert.Equal(sent.particles[i].type, back.particles[i].type);
			// Positions must come back within 0.001 units, and rotations within 0.1 degrees.
			Assert.True(Vector3.Distance(sent.particles[i].position, back.particles[i].position) < 0.001f);
			Assert.True(Quaternion.Angle(sent.particles[i].rotation, back.particles[i].rotation) < 0.1f);
		}

		// A blueprint with no parts is refused with a UnityException.
		Assert.Throws<UnityException>(() => matrix.fromJsonString(blueprint()));
	}

	[Fact]
	public void slotOneInTheRaceIsBuiltFromTheSavedSlot()
	{
		cmd("load main");
		cmd("frame");
		SlotManager.instance.slotBlueprint = blueprint(part("Blue", Spare.ItemType.Cube, 3, 1, 2), part("Wheel", Spare.ItemType.Suspension, 2, 1, 2));
		// The build is flushed before the car is made, because the car reads the saved slot.
		SlotManager.instance.flush();

		GameObject car = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Vehicles/Slot_1"));
		// marketState(false) fills the car's Container from the saved build: two parts, of which
		// only the wheel counts among its wheels.
		car.GetComponent<SlotVehicleController>().marketState(false);
		Transform container = car.transform.FindChild("Container");
		Assert.Equal(2, container.childCount);
		Assert.NotNull(container.FindChild("Blue"));
		Assert.Single(car.GetComponent<SlotVehicleController>().wheels);
	}
}
