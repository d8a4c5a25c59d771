// The Resources folder of the Unity project as plain C#: the prefabs the scripts load by path (vehicles with their
// Particle and Rigid parts, road elements, obstacles and pickups, decorations, gift boxes, side-wall signs, pit stops,
// palette parts) with the components and named children the scripts take from them, and blank placeholder art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using galveLix;
using dralaVio;
using Env = galveLix.VehicleBase.Environment;

public static partial class Scenes
{
	// one market vehicle: its controller, and the data its prefab carries (every environment, booster and power-up
	// is carried by at least one vehicle)
	class Car
	{
		/// <summary>
		/// The name builds the Resources paths of three prefabs: "Vehicles/&lt;name&gt;",
		/// "Vehicles/&lt;name&gt;Rigid" and "Vehicles/&lt;name&gt;Particle". The controller picks
		/// the entry in CarParts. A null boost or powerUp means buildCar adds no such component.
		/// </summary>
		public string name; public Type controller; public Env env; public VehicleBase.Type type; public Type boost; public Type powerUp;
		/// <summary>
		/// Type defaults to Normal and boost and power-up to none. The table's named arguments b:
		/// and p: skip the type, and a row that passes Long gives it as the fourth positional
		/// argument.
		/// </summary>
		public Car(string n, Type c, Env e, VehicleBase.Type t = VehicleBase.Type.Normal, Type b = null, Type p = null)
		{ name = n; controller = c; env = e; type = t; boost = b; powerUp = p; }
	}

	/// <summary>
	/// Lets table rows pass Long positionally instead of the full VehicleBase.Type.Long.
	/// </summary>
	const VehicleBase.Type Long = VehicleBase.Type.Long;

	/// <summary>
	/// Each controller here must be a key of CarParts, because buildCar looks it up with the
	/// indexer and would throw KeyNotFoundException otherwise. buildTest spaces these cars by
	/// index, so reordering the rows moves them in the test scene. buildRace, buildPresentation and
	/// buildTest rely on the FormulaOne row.
	/// </summary>
	static readonly Car[] Cars = {
		new Car("FormulaOne", typeof(VehicleController), Env.Day),
		new Car("Slot_1", typeof(SlotVehicleController), Env.Day),
		new Car("SlotDice", typeof(SlotDiceController), Env.Day),
		new Car("BabyCar", typeof(VehicleController), Env.Day, b: typeof(BoostRam)),
		new Car("BathroomDuck", typeof(VehicleController), Env.Night, b: typeof(BoostPortal)),
		new Car("Bobsleigh", typeof(BobsleighController), Env.Winter, p: typeof(PowerUpAcceleration)),
		new Car("BugCar", typeof(VehicleController), Env.Day, b: typeof(BoostWeapon)),
		new Car("Buggy", typeof(VehicleController), Env.Autumn, b: typeof(BoostExplosive)),
		new Car("Bus", typeof(BusController), Env.Day, Long, p: typeof(PowerUpDeceleration)),
		new Car("Carriage", typeof(CarriageController), Env.SilentPictures, Long),
		new Car("Cart", typeof(CartController), Env.Autumn),
		new Car("Chopper", typeof(VehicleController), Env.Night, p: typeof(PowerUpFly)),
		new Car("DriverlessCar", typeof(DriverlessCarController), Env.Night, p: typeof(PowerUpPassability)),
		new Car("FlyingSaucer", typeof(FlyingSaucerController), Env.Cosmos, b: typeof(BoostPortal)),
		new Car("FormulaRetro", typeof(VehicleController), Env.SilentPictures),
		new Car("FormulaTwo", typeof(VehicleController), Env.Day),
		new Car("GarbageTruck", typeof(VehicleController), Env.Day, Long),
		new Car("Handcart", typeof(VehicleController), Env.Autumn),
		new Car("Harvester", typeof(HarvesterController), Env.Autumn, Long),
		new Car("Lorry", typeof(LorryController), Env.Day, Long),
		new Car("MoonBuggy", typeof(VehicleController), Env.Cosmos),
		new Car("MoonRover", typeof(MoonRoverController), Env.Cosmos, Long),
		new Car("Motorcycle", typeof(MotorcycleController), Env.Night, b: typeof(BoostRam)),
		new Car("Police", typeof(PoliceController), Env.Night, b: typeof(BoostWeapon)),
		new Car("RomanticJacuzzy", typeof(RomanticJacuzzyController), Env.Night),
		new Car("Sidecar", typeof(SidecarController), Env.Day),
		new Car("SnowScooter", typeof(SnowScooterController), Env.Winter, b: typeof(BoostExplosive)),
		new Car("Tractor", typeof(TractorController), Env.Autumn, Long),
		new Car("TrojanHorse", typeof(TrojanHorseController), Env.Day),
		new Car("Truck", typeof(TruckController), Env.Day, Long),
		new Car("Wrecker", typeof(WreckerController), Env.Day, Long),
		new Car("Yacht", typeof(VehicleController), Env.Winter),
	};

	// the children each controller looks up: "path:kinds" with r = MeshRenderer, l = Light, p = ParticleSystem,
	// b = Rigidbody + MeshRenderer
	const string Wheels4 = "WheelBackLeft WheelBackRight WheelFrontLeft WheelFrontRight Avatar:r Body:r";
	/// <summary>
	/// Go reuses a child it has already made, so all the "Body/..." parts hang under the one Body
	/// that "Body:r" creates. Body gets the mesh; WheelFront stays a plain object.
	/// </summary>
	const string MotoParts = "Body:r Body/WheelFront Body/WheelBackLeft Body/WheelBackRight Body/Avatar:r Body/Fork:r";
	/// <summary>
	/// Entry format, traced: "StateRoad/HarvestParticle:b" makes StateRoad with a HarvestParticle
	/// child, and the b gives HarvestParticle a MeshFilter, a MeshRenderer and a Rigidbody. The
	/// empty string for SlotDiceController yields no children, because Parts splits with
	/// RemoveEmptyEntries.
	/// </summary>
	static readonly Dictionary<Type, string> CarParts = new Dictionary<Type, string> {
		{ typeof(VehicleController), Wheels4 },
		{ typeof(DriverlessCarController), Wheels4 },
		{ typeof(TractorController), Wheels4 },
		{ typeof(TrojanHorseController), Wheels4 },
		{ typeof(BusController), Wheels4 + " Avatar_2:r Avatar_3:r" },
		{ typeof(PoliceController), Wheels4 + " LightPanel:r StateRoad:l" },
		{ typeof(HarvesterController), Wheels4 + " Body/Cutterbar:r Body/Shower:r StateRoad/HarvestParticle:b" },
		{ typeof(LorryController), Wheels4 + " StateMarket/Garbage_1:r StateMarket/Garbage_2:r StateMarket/Garbage_3:r StateMarket/Garbage_4:r StateMarket/Garbage_5:r" },
		{ typeof(WreckerController), Wheels4 + " StateMarket/Hook:r" },
		{ typeof(RomanticJacuzzyController), Wheels4 + " Body/Shower:r Body/ShowerParticle:r" },
		{ typeof(TruckController), Wheels4 + " WheelBackSecondLeft WheelBackSecondRight" },
		{ typeof(BobsleighController), "Body:r Body/Avatar:r Body/Avatar_2:r StateRoad:p" },
		{ typeof(CarriageController), "WheelBackLeft WheelBackRight Body:r Body/Avatar:r Body/Avatar_2:r Body/Avatar_3:r Body/Avatar_4:r StateRoad:p" },
		{ typeof(CartController), "WheelBackLeft WheelBackRight Body:r Body/Avatar:r" },
		{ typeof(FlyingSaucerController), "Body:r Body/Avatar:r StateRoad:l" },
		{ typeof(MoonRoverController), "WheelLeft_1 WheelLeft_2 WheelLeft_3 WheelLeft_4 WheelRight_1 WheelRight_2 WheelRight_3 WheelRight_4 Body:r" },
		{ typeof(MotorcycleController), MotoParts },
		{ typeof(SidecarController), MotoParts + " Body/Avatar_2:r" },
		{ typeof(SnowScooterController), "Body:r TrackBack:r Body/Avatar:r Body/Fork:r Runners StateRoad:p" },
		{ typeof(SlotVehicleController), "Container" },
		{ typeof(SlotDiceController), "" },
	};

	// decoration sets by environment (Decoration/<set>_1.._5 and Constructor/Environment<set>)
	static readonly Dictionary<Env, string> Decorations = new Dictionary<Env, string> {
		{ Env.Day, "Bush" }, { Env.Night, "Bush" }, { Env.SilentPictures, "Bush" },
		{ Env.Autumn, "Tree" }, { Env.Cosmos, "Rock" }, { Env.Winter, "Fir" },
	};

	/// <summary>
	/// The same four names serve as Resources paths ("Obstacles/&lt;name&gt;"), as SensorPanel
	/// children and as BoosterScore/Sensors children, so a rename has to hold across all three.
	/// </summary>
	static readonly string[] Boosts = { "BoostRam", "BoostPortal", "BoostWeapon", "BoostExplosive" };

	// ---- helpers -------------------------------------------------------------------------------------------
	// a prefab template registered under its Resources path (registered active, so clones get Awake/OnEnable)
	static GameObject P(string path, params Type[] comps)
	{
		// The object is named after the last path segment, so "Vehicles/FormulaOne" gives
		// "FormulaOne". For a path without a slash, LastIndexOf returns -1, the start becomes 0,
		// and "OilPuddle" keeps its whole name.
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// The object is registered before its components are added. Callers keep adding components
		// and children to this same registered object after P returns.
		StandIn.RegisterResource(path, go);
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	// children from a parts string (see CarParts)
	static void Parts(GameObject go, string parts)
	{
		// RemoveEmptyEntries makes repeated spaces or an empty parts string produce no children.
		foreach (string part in parts.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			// pk[0] is the child path for Go and pk[1], if there is one, holds the kind letters. A
			// part without a colon becomes a bare child object.
			string[] pk = part.Split(':');
			GameObject c = Go(go, pk[0]);
			string kinds = pk.Length > 1 ? pk[1] : "";
			// Kinds are tested letter by letter, so a part can combine them. "b" implies a mesh as
			// well as the Rigidbody.
			if (kinds.Contains("r") || kinds.Contains("b")) Mesh(c);
			if (kinds.Contains("b")) c.AddComponent<Rigidbody>();
			if (kinds.Contains("l")) c.AddComponent<Light>();
			if (kinds.Contains("p")) c.AddComponent<ParticleSystem>();
		}
	}

	/// <summary>
	/// Every mesh made here shares the one blank Mesh and Material, so the art costs one object of
	/// each for the whole run.
	/// </summary>
	static MeshRenderer Mesh(GameObject go)
	{
		go.AddComponent<MeshFilter>().sharedMesh = BlankMesh;
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = BlankMaterial;
		return r;
	}

	/// <summary>
	/// The tag is only written when one is given, so a null tag leaves the object's current tag.
	/// The box keeps its default centre, so it sits centred on the object.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, bool trigger, string tag = null)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		if (tag != null) go.tag = tag;
		return b;
	}

	static Mesh _mesh;
	/// <summary>
	/// Created on first use and then shared. Every caller gets the same instance.
	/// </summary>
	static Mesh BlankMesh { get { if (_mesh == null) _mesh = new Mesh(); return _mesh; } }
	static Material _material;
	/// <summary>
	/// Same lazy sharing as BlankMesh, using the built-in "Standard" shader.
	/// </summary>
	static Material BlankMaterial { get { if (_material == null) _material = new Material(Shader.Find("Standard")); return _material; } }
	/// <summary>
	/// 441 samples, mono, at 44100 Hz, not streamed: a clip of 0.01 s.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 441, 1, 44100, false); }
	static Sprite Icon(string name)
	{
		// A 1×1 texture with the full rect and a centred pivot. The name is set so the icon shows
		// which palette item it stands for.
		Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	// DestructibleObstacle shape: trigger tagged Poolable, Solid, inactive Broken pieces, SoundHit (+ Solid/Model and
	// Sound for pickups)
	static GameObject Obstacle(GameObject go, Type controller, bool pickup, Vector3 size)
	{
		// The controller is added, then fetched back and cast to DestructibleObstacle to set its
		// hit sounds. A controller type outside that hierarchy would make the cast throw
		// InvalidCastException.
		go.AddComponent(controller);
		Box(go, size, true, "Poolable");
		((DestructibleObstacle)go.GetComponent(controller)).hits = new[] { Clip("hit") };
		Mesh(Go(go, "Solid"));
		// Model goes under the Solid made just above, because Go finds the existing Solid.
		if (pickup) Go(go, "Solid/Model");
		GameObject broken = Go(go, "Broken");
		for (int i = 1; i <= 2; i++) { GameObject piece = Go(broken, "Piece_" + i); Mesh(piece); piece.AddComponent<Rigidbody>(); }
		// Broken is deactivated only after its pieces are added, so the whole debris set starts
		// hidden.
		broken.SetActive(false);
		Go(go, "SoundHit", typeof(AudioSource));
		if (pickup) Go(go, "Sound", typeof(AudioSource));
		return go;
	}

	/// <summary>
	/// The same length goes into RoadElement.length and into the collider's depth, so the two
	/// agree; 24 gives a 24-unit box. The element type must derive from RoadElement for the cast.
	/// </summary>
	static GameObject Road(string path, Type element, float length, bool marked)
	{
		GameObject go = P(path, element);
		((RoadElement)go.GetComponent(element)).length = length;
		Box(go, new Vector3(12f, 0.2f, length), false, "RoadElement");
		Mesh(Go(go, "RoadSurface"));
		// Marked elements get a Canvas/Text label. They also get a 12×4×1 trigger child carrying
		// RoadMarkedElementTrigger.
		if (marked)
		{
			Go(go, "Canvas", typeof(Canvas));
			Go(go, "Canvas/Text", typeof(Text));
			Box(Go(go, "Trigger", typeof(RoadMarkedElementTrigger)), new Vector3(12f, 4f, 1f), true);
		}
		return go;
	}

	/// <summary>
	/// The item type must derive from SideWallItem for the cast. Only label items get a Canvas with
	/// a Text child.
	/// </summary>
	static void SideItem(string name, Type item, float showTime, float gap)
	{
		GameObject go = P("SideWall/" + name, item);
		SideWallItem s = (SideWallItem)go.GetComponent(item);
		s.showTime = showTime;
		s.gap = gap;
		Mesh(go);
		if (item == typeof(SideWallLabelItem)) Go(Go(go, "Canvas", typeof(Canvas)), "Text", typeof(Text));
	}

	// ---- the Resources -------------------------------------------------------------------------------------
	static void buildResources()
	{
		foreach (Car car in Cars) buildCar(car);

		// The HashSet removes repeated values. Day, Night and SilentPictures all use "Bush", so
		// four sets are built (Bush, Tree, Rock, Fir), each with five decorations and one
		// Constructor/Environment prefab. This avoids registering the same path more than once.
		foreach (string set in new HashSet<string>(Decorations.Values))
		{
			for (int i = 1; i <= 5; i++) Mesh(P("Decoration/" + set + "_" + i));
			P("Constructor/Environment" + set, typeof(RoadEnvironment)).GetComponent<RoadEnvironment>().decoration = set;
		}
		Mesh(P("Constructor/UtilityPole"));
		Road("Constructor/RoadElement_1", typeof(RoadElement), 24f, false);
		Road("Constructor/RoadElement_2", typeof(RoadElement), 24f, false);
		// The start, lap and record elements are marked, which gives them a label and a trigger.
		foreach (string n in new[] { "start", "lap", "record" }) Road("Constructor/RoadElement_" + n, typeof(RoadMarkedElement), 24f, true);
		// Traced: i=1 gives avenue left only, i=2 right only, i=3 both sides. Each avenue is 96
		// long, four plain 24-unit elements.
		for (int i = 1; i <= 3; i++)
		{
			AvenueElement a = Road("Constructor/RoadElement_avenue_" + i, typeof(AvenueElement), 96f, false).GetComponent<AvenueElement>();
			a.avenueLeft = i != 2;
			a.avenueRight = i != 1;
		}
		Road("Constructor/RoadElement_cross", typeof(CrossElement), 24f, false);
		for (int i = 1; i <= 2; i++) Road("Constructor/RoadElement_stadium_" + i, typeof(StadiumElement), 96f, false);

		// Signs show for 1 s with a 6 gap. The Reminder label shows for 2 s with no gap.
		foreach (string n in new[] { "SignArrow", "SignCross", "SignSlash", "SignSquare", "AdOutOfBrakes" }) SideItem(n, typeof(SideWallItem), 1f, 6f);
		SideItem("Reminder", typeof(SideWallLabelItem), 2f, 0f);

		Vector3 pickup = new Vector3(1.5f, 1.5f, 1.5f);
		Obstacle(P("Obstacles/BonusGold"), typeof(BonusController), true, pickup);
		Obstacle(P("Obstacles/BonusPlatinum"), typeof(BonusController), true, pickup);
		// One pickup prefab per boost name, all driven by the same BoostController.
		foreach (string b in Boosts) Obstacle(P("Obstacles/" + b), typeof(BoostController), true, pickup);
		Obstacle(P("Obstacles/PowerUp"), typeof(PowerUpController), true, pickup);
		Obstacle(P("Obstacles/BonusSpare"), typeof(BonusSpareController), true, pickup);
		Obstacle(P("ObstacleBarrier"), typeof(BarrierController), false, new Vector3(2f, 1.5f, 0.5f));
		// Obstacle returns its object so the layer can be set here. Concrete on "Trigger" is what
		// registerAll stops from colliding with "Ignore Raycast".
		Obstacle(P("ObstacleConcrete"), typeof(ConcreteController), false, new Vector3(2.5f, 1.5f, 1f)).layer = LayerMask.NameToLayer("Trigger");
		Obstacle(P("ObstacleReduction"), typeof(ReductionController), false, new Vector3(1f, 1.5f, 1f));
		// The oil puddle skips the Obstacle shape. It is only a Poolable trigger with a mesh.
		GameObject oil = P("OilPuddle", typeof(OilPuddleController));
		Box(oil, new Vector3(3f, 0.2f, 3f), true, "Poolable");
		Mesh(oil);
		// The subject's obstacles are built in place as its children and are not registered
		// themselves. The concrete sits at x = -2 or +2 by side and 6 back; the barrier stays at
		// the origin.
		foreach (string side in new[] { "Left", "Right" })
		{
			// a scripted group: its children name the pooled obstacles it takes (SubjectController)
			GameObject subject = P("Subjects/SubjectDamageControl" + side, typeof(SubjectController));
			Obstacle(Go(subject, "ObstacleBarrier"), typeof(BarrierController), false, new Vector3(2f, 1.5f, 0.5f));
			GameObject concrete = Obstacle(Go(subject, "ObstacleConcrete"), typeof(ConcreteController), false, new Vector3(2.5f, 1.5f, 1f));
			concrete.transform.localPosition = new Vector3(side == "Left" ? -2f : 2f, 0f, -6f);
			concrete.layer = LayerMask.NameToLayer("Trigger");
		}
		P("WeaponFlash", typeof(Light));
		// The kinematic Rigidbody keeps physics from moving the pit stop while its trigger still
		// reports contacts.
		GameObject pit = P("Quests/PitStop", typeof(PitStopController), typeof(Rigidbody));
		pit.GetComponent<Rigidbody>().isKinematic = true;
		Box(pit, new Vector3(4f, 2f, 2f), true, "Poolable");
		Mesh(pit);

		// Gift boxes 1 to 12 each come in two forms: a plain mesh with GiftBoxController, and a
		// "GiftBoxRigid_i" destructible with a unit-cube trigger.
		for (int i = 1; i <= 12; i++)
		{
			Mesh(P("Market/GiftBox_" + i, typeof(GiftBoxController)));
			Obstacle(P("Market/GiftBoxRigid_" + i), typeof(GiftBoxRigidController), false, Vector3.one);
		}
		GameObject gift = P("Market/Gift", typeof(GiftController));
		Mesh(Go(gift, "Golden"));
		Mesh(Go(gift, "Platinum"));

		// palette parts (Palette/<type>/<id>) and their icons (Gui/<folder>/<folder>_<id>)
		foreach (string id in CubePalette.cubeItems) Part(Spare.ItemType.Cube, id, "VehicleParticle", "cube");
		// The same builder serves all three palettes. Only the item type, collider tag and icon
		// folder differ.
		foreach (string id in SparePalette.avatarItems) Part(Spare.ItemType.Avatar, id, "VehicleAvatar", "avatar");
		foreach (string id in SparePalette.suspensionItems) Part(Spare.ItemType.Suspension, id, "VehicleWheel", "suspension");
	}

	/// <summary>
	/// Each id registers two resources. Traced for a suspension part:
	/// "Palette/Suspension/&lt;id&gt;" (the enum's name goes into the path) and the icon
	/// "Gui/suspension/suspension_&lt;id&gt;".
	/// </summary>
	static void Part(Spare.ItemType type, string id, string tag, string folder)
	{
		GameObject go = P("Palette/" + type + "/" + id, typeof(Spare), typeof(Rigidbody));
		go.GetComponent<Spare>().type = type;
		// Kinematic and gravity-free, so a placed part stays where it is put while its trigger box
		// can still be hit.
		go.GetComponent<Rigidbody>().isKinematic = true;
		go.GetComponent<Rigidbody>().useGravity = false;
		Box(go, Vector3.one * 0.45f, true, tag);
		Mesh(go);
		StandIn.RegisterResource("Gui/" + folder + "/" + folder + "_" + id, Icon(folder + "_" + id));
	}

	/// <summary>
	/// Registers three prefabs per car: the drivable vehicle, its crashed "Rigid" form and its
	/// collision "Particle".
	/// </summary>
	static void buildCar(Car car)
	{
		GameObject go = P("Vehicles/" + car.name, car.controller);
		VehicleBase v = (VehicleBase)go.GetComponent(car.controller);
		v.environment = car.env;
		v.type = car.type;
		// Every car gets the same clearance of 0.25 and controllability of 1. Only environment,
		// type, colours, boost and power-up differ per car.
		v.clearence = 0.25f;
		v.controllability = 1f;
		if (v is PoliceController) ((PoliceController)v).colors = new[] { Color.red, Color.blue };
		if (v is FlyingSaucerController) ((FlyingSaucerController)v).colors = new[] { Color.green, Color.cyan, Color.magenta };
		if (car.boost != null) go.AddComponent(car.boost);
		if (car.powerUp != null) go.AddComponent(car.powerUp);
		// Parts lookup: a controller missing from CarParts throws here.
		Parts(go, CarParts[car.controller]);

		// the crashed car: loose pieces (Rigidbody + MeshRenderer, tagged as the explosion impulse expects)
		GameObject rigid = P("Vehicles/" + car.name + "Rigid", typeof(VehicleRigidController));
		// The slot vehicle's crashed form has no loose pieces. It carries the same controller and
		// an empty Container.
		if (car.controller == typeof(SlotVehicleController))
		{
			rigid.AddComponent<SlotVehicleController>();
			Go(rigid, "Container");
		}
		else
		{
			// Four loose pieces, each with a Rigidbody, a mesh and a solid 0.5 box. "Body" has no
			// colon, so pt.Length is 1 and its tag stays untouched; the others get VehicleAvatar
			// or VehicleWheel.
			foreach (string piece in new[] { "Body", "Avatar:VehicleAvatar", "WheelLeft:VehicleWheel", "WheelRight:VehicleWheel" })
			{
				string[] pt = piece.Split(':');
				GameObject p = Go(rigid, pt[0], typeof(Rigidbody));
				Mesh(p);
				Box(p, Vector3.one * 0.5f, false, pt.Length > 1 ? pt[1] : null);
			}
		}

		// the collision particle: its mesh is what the sparks look like
		P("Vehicles/" + car.name + "Particle", typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = BlankMesh;
	}
}
