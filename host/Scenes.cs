// The Unity project's scenes as plain C# builders: "boot" (Lander), "main" (race and menus), "teaser"
// (TeaserScenario), "Workshop" and "test" (TestScene). Each holds the objects the scripts look up by name, with
// the components and inspector fields they read, and UI buttons/toggles wired to the handlers the scenes wired.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityStandardAssets.ImageEffects;
using galveLix;
using dralaVio;
using branoren;

public static partial class Scenes
{
	/// <summary>
	/// Program loads this scene when no scene is named on the command line.
	/// </summary>
	public const string Boot = "boot";

	/// <summary>
	/// Guards registerAll so that a second call does not build and register every resource again.
	/// </summary>
	static bool _registered;

	/// <summary>Registers the Resources and every scene with the engine stand-in (once).</summary>
	public static void registerAll()
	{
		if (_registered) return;
		_registered = true;
		// The resources are built before any scene is registered, because the scene builders
		// Instantiate them through Resources.Load.
		buildResources();
		// the project's physics settings: a car on "Ignore Raycast" (the Fly power-up) meets no concrete
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), LayerMask.NameToLayer("Trigger"));
		StandIn.RegisterScene(Boot, buildBoot);
		// main and teaser share one builder and differ only in the GalveLix component type. The
		// builder runs through a delegate, not at registration.
		StandIn.RegisterScene("main", () => buildMain(typeof(GalveLix)));
		StandIn.RegisterScene("teaser", () => buildMain(typeof(TeaserScenario)));
		StandIn.RegisterScene("Workshop", buildWorkshop);
		StandIn.RegisterScene("test", buildTest);
	}

	// ---- helpers -------------------------------------------------------------------------------------------
	// the object at path under parent (missing segments are made); the components go on the last one
	static GameObject Go(GameObject parent, string path, params Type[] comps)
	{
		// Walks the path one segment at a time from the parent, making missing segments and
		// reusing existing ones. Calling Go again with the same path returns the same object,
		// which is how later lines reach children built earlier.
		Transform t = parent.transform;
		foreach (string seg in path.Split('/'))
		{
			// FindChild searches direct children only, so each segment is matched one level at a
			// time.
			Transform c = t.FindChild(seg);
			if (c == null)
			{
				c = new GameObject(seg).transform;
				// worldPositionStays false keeps the new child's local position and rotation at
				// the identity under its parent.
				c.SetParent(t, false);
			}
			t = c;
		}
		// Components go only on the last segment. A repeated Go call with types adds them again.
		foreach (Type ct in comps) t.gameObject.AddComponent(ct);
		return t.gameObject;
	}

	/// <summary>
	/// Returns its argument so it can wrap Go. Inactive objects and their children are left out of
	/// Host's active() listing.
	/// </summary>
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }
	static T C<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	// a Button wired to a handler (onClick as the scene wired it)
	static GameObject Btn(GameObject parent, string path, UnityAction onClick, params Type[] comps)
	{
		GameObject go = Go(parent, path, comps);
		// If a component passed in comps is already a Button (or derives from one), it is reused;
		// otherwise a plain Button is added. Each call adds one more listener.
		Button b = C<Button>(go) ?? go.AddComponent<Button>();
		b.onClick.AddListener(onClick);
		return go;
	}

	// a Toggle wired to a handler (onValueChanged)
	static Toggle Tgl(GameObject parent, string path, UnityAction<bool> onChanged, ToggleGroup group = null)
	{
		// A null group leaves the toggle ungrouped. A null handler adds no listener, as for the
		// Remove tool.
		GameObject go = Go(parent, path, typeof(Toggle));
		Toggle t = C<Toggle>(go);
		t.group = group;
		if (onChanged != null) t.onValueChanged.AddListener(onChanged);
		return t;
	}

	/// <summary>
	/// A root object of its own, with an Image and a ScreenOverlay, not parented to the scene root.
	/// </summary>
	static ScreenOverlay Overlay() { return C<ScreenOverlay>(new GameObject("ScreenOverlay", typeof(Image), typeof(ScreenOverlay))); }

	static GameObject Instance(string path, GameObject parent, string name)
	{
		// The clone is renamed because Unity names clones with a "(Clone)" suffix, and the scripts
		// find these objects by their plain names.
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent.transform);
		go.name = name;
		return go;
	}

	static Camera Cam(GameObject parent, string path, bool main)
	{
		GameObject go = Go(parent, path, typeof(Camera));
		// Both race cameras pass true, so more than one object can carry the MainCamera tag.
		if (main) go.tag = "MainCamera";
		return C<Camera>(go);
	}

	// Script Execution Order: the behaviours listed are enabled after every other script of the scene has had
	// Awake/OnEnable, so their Start runs last (GalveLix.Start needs MainMenu's and CameraController's)
	public class ExecutionOrder : MonoBehaviour
	{
		/// <summary>
		/// Behaviours listed here are expected to be disabled at build time; buildMain disables
		/// GalveLix before adding it.
		/// </summary>
		public List<Behaviour> late = new List<Behaviour>();
		/// <summary>
		/// ExecutionOrder is the last object buildMain creates. Its Awake is where GalveLix gets
		/// enabled, after the menu and camera scripts have already had theirs.
		/// </summary>
		void Awake() { foreach (Behaviour b in late) b.enabled = true; }
	}

	/// <summary>
	/// Winter has no entry. buildMain falls back to galveLix.Environment for any key missing here.
	/// </summary>
	static readonly Dictionary<VehicleBase.Environment, Type> EnvironmentTypes = new Dictionary<VehicleBase.Environment, Type> {
		{ VehicleBase.Environment.Day, typeof(DayEnvironment) }, { VehicleBase.Environment.Night, typeof(NightEnvironment) },
		{ VehicleBase.Environment.Cosmos, typeof(CosmosEnvironment) }, { VehicleBase.Environment.SilentPictures, typeof(SilentPicturesEnvironment) },
		{ VehicleBase.Environment.Autumn, typeof(AutumnEnvironment) },
	};

	// ---- boot ----------------------------------------------------------------------------------------------
	static void buildBoot()
	{
		// The boot scene is this single object with Lander.
		new GameObject("Lander", typeof(Lander));
	}

	// ---- main (and the teaser, the same scene run by TeaserScenario) -----------------------------------------
	static void buildMain(Type galveLixType)
	{
		GameObject root = new GameObject("Scene");
		GameObject gl = Go(root, "GalveLix", galveLixType);
		GalveLix g = (GalveLix)gl.GetComponent(galveLixType);
		// Kept disabled so its Awake/OnEnable/Start wait for ExecutionOrder, built at the end of
		// this method.
		g.enabled = false;

		// environments, one child per VehicleBase.Environment value
		GameObject envs = Go(root, "EnvironmentSettings", typeof(EnvironmentSettings));
		// Iterates Decorations, so there is one child per environment (six in all), named after
		// the enum value. Its roadDecoration is set to the same set name used for the decoration
		// resources.
		foreach (KeyValuePair<VehicleBase.Environment, string> e in Decorations)
		{
			// Winter has no class of its own in src: the plain Environment
			Type t = EnvironmentTypes.ContainsKey(e.Key) ? EnvironmentTypes[e.Key] : typeof(galveLix.Environment);
			GameObject env = Go(envs, e.Key.ToString(), t);
			((galveLix.Environment)env.GetComponent(t)).roadDecoration = e.Value;
			Go(env, "Fx");
		}

		GameObject audio = Go(gl, "Audio");
		// Each call adds another AudioSource to the same Audio object with its own 0.01 s clip.
		// The sources are told apart only by the field each one is stored in.
		Func<AudioSource> A = () => { AudioSource a = audio.AddComponent<AudioSource>(); a.clip = Clip("sound"); return a; };
		g.mainTheme = A(); g.mainTheme.loop = true;
		g.menuTheme = A(); g.menuTheme.loop = true;

		// A third source made by A becomes the menu's button-click sound.
		MainMenu mm = buildMainMenu(root, A());
		// A is passed on, so the player's sounds also land on GalveLix/Audio.
		buildRace(gl, A);
		buildPresentation(root);
		Overlay();

		// The cast below is safe because the component was created from galveLixType, which this
		// branch has just checked is TeaserScenario.
		if (galveLixType == typeof(TeaserScenario))
		{
			TeaserScenario ts = (TeaserScenario)g;
			GameObject teaser = Go(mm.gameObject, "TeaserButtons");
			Btn(teaser, "SlowDownButton", ts.slowDownButtonClick);
			Btn(teaser, "BonusButton", ts.bonusButtonClick);
			Btn(teaser, "OilPuddleButton", ts.oilPuddleButtonClick);
			Btn(teaser, "CrashButton", ts.crashButtonClick);
		}
		// This must stay the last object made, so that enabling GalveLix happens after everything
		// else in the scene is in place.
		C<ExecutionOrder>(new GameObject("ExecutionOrder", typeof(ExecutionOrder))).late.Add(g);
	}

	static MainMenu buildMainMenu(GameObject root, AudioSource buttonClick)
	{
		GameObject m = Go(root, "MainMenu", typeof(Canvas), typeof(MainMenu));
		MainMenu mm = C<MainMenu>(m);
		mm.buttonClick = buttonClick;
		// One start handler is shared by the start bar, the finish bar and the market menu bar.
		UnityAction startGame = () => mm.startGameButtonClick(true);

		// start bar
		GameObject start = Off(Go(m, "StartMenuBar", typeof(StartMenuBar)));
		GameObject sb = Go(start, "ContentLayout/Buttons");
		// The start and finish bars both have a StartGameButton. Host's click takes the first
		// active one in hierarchy order, and both bars start inactive.
		Go(Btn(sb, "StartGameButton", startGame, typeof(ElementAccentuator)), "Active", typeof(Image));
		Btn(sb, "MarketButton", () => mm.marketButtonClick(true));
		Btn(sb, "SettingsButton", mm.settingsButtonClick);
		Btn(sb, "LeaderboardButton", mm.leaderboardsButtonClick);
		Btn(sb, "AchievementsButton", mm.achievementsButtonClick);
		Btn(sb, "EveryplayButton", mm.everyplayButtonClick);

		// finish bar
		GameObject finish = Off(Go(m, "FinishMenuBar", typeof(FinishMenuBar)));
		GameObject fb = Go(finish, "ContentLayout/Buttons");
		Go(Btn(fb, "StartGameButton", startGame, typeof(ElementAccentuator)), "Active", typeof(Image));
		Btn(fb, "MarketButton", () => mm.marketButtonClick(true));
		Btn(fb, "SettingsButton", mm.settingsButtonClick);
		Btn(fb, "LeaderboardButton", mm.leaderboardsButtonClick);
		ShareBtn(fb, "ShareButton", mm.shareButtonClick);
		Go(Btn(finish, "ContentLayout/EveryplayButton", mm.everyplayButtonClick), "Icon/Active", typeof(Image));
		// Adds ElementAccentuator to the Icon object that the line above created on the way to
		// Icon/Active.
		Go(finish, "ContentLayout/EveryplayButton/Icon", typeof(ElementAccentuator));

		// HUD
		GameObject ip = Go(m, "InstrumentPanel", typeof(RectTransform), typeof(InstrumentPanel));
		foreach (string n in new[] { "Distance", "Speed", "Cups" }) Go(ip, n + "/Text", typeof(Text));
		Go(ip, "Speed/Icon/Arrow");
		Go(ip, "PauseButton");
		GameObject sp = Go(m, "SensorPanel", typeof(SensorPanel));
		Go(sp, "PowerUpIcon", typeof(Image));
		// Each boost gets an Image named after it with an Icon Image child. Boosts sets their
		// names and order.
		foreach (string b in Boosts) Go(Go(sp, b, typeof(Image)), "Icon", typeof(Image));

		// panels (MenuPanel: Panel/PatternMask, Panel/ContentLayout)
		SettingsPanel st = C<SettingsPanel>(Panel(m, "SettingsPanel", typeof(SettingsPanel)));
		// Four empty mixer snapshots, one for each sound and music setting.
		st.soundAndMusic = new AudioMixerSnapshot(); st.soundOnly = new AudioMixerSnapshot();
		st.musicOnly = new AudioMixerSnapshot(); st.silence = new AudioMixerSnapshot();
		GameObject sl = Go(st.gameObject, "Panel/ContentLayout");
		Bevel(Btn(sl, "FirstRow/LanguageButton", st.languageButtonClick));
		Bevel(Btn(sl, "FirstRow/RestoreButton", st.restoreButtonClick));
		Bevel(Btn(sl, "FirstRow/PushButton", st.pushButtonClick));
		Bevel(Btn(sl, "FirstRow/AboutButton", st.aboutButtonClick));
		// These handlers take no argument and drop the bool, so every value change, whether on or
		// off, calls the handler once.
		Bevel(Tgl(sl, "SecondRow/MusicToggleButton", v => st.musicButtonClick()).gameObject);
		Bevel(Tgl(sl, "SecondRow/SoundToggleButton", v => st.soundButtonClick()).gameObject);
		Bevel(Tgl(sl, "SecondRow/TutorialToggleButton", v => st.tutorialButtonClick()).gameObject);
		Bevel(Tgl(sl, "SecondRow/BatteryToggleButton", v => st.batteryButtonClick()).gameObject);
		Bevel(Tgl(sl, "SecondRow/FxToggleButton", v => st.fxButtonClick()).gameObject);
		InfoLine(sl);

		GameObject title = Off(Go(m, "TitlePanel", typeof(TitlePanel)));
		Go(title, "FirstLine");
		Go(title, "SecondLine");

		GameObject tut = Panel(m, "TutorialPanel", typeof(TutorialPanel));
		Go(tut, "Panel/ContentLayout/StateCommon/Text", typeof(Text));
		Go(tut, "Panel/ContentLayout/StateCup");
		GameObject tin = Off(Go(m, "TutorialInput", typeof(TutorialInput)));
		Go(tin, "LeftButtonArea", typeof(Image));
		Go(tin, "RightButtonArea", typeof(Image));

		buildNotifications(m);

		GameObject preview = Off(Go(m, "SharePreview", typeof(SharePreview)));
		// Icon_1 is both a button and, through ShareIcon on the same path, a share item renderer
		// with its texts and image.
		Btn(preview, "ContentLayout/Icon_1", C<SharePreview>(preview).screenShotPreviewClick);
		ShareIcon(preview, "ContentLayout/Icon_1");

		// A bare object with no panel script. Host's screen names it by its object name.
		Off(Go(m, "PauseMenuPanel"));

		AboutPanel about = C<AboutPanel>(Panel(m, "AboutPanel", typeof(AboutPanel)));
		Btn(about.gameObject, "Panel/ContentLayout/MailButton", about.mailButtonClick);

		EveryplayPanel ep = C<EveryplayPanel>(Panel(m, "EveryplayPanel", typeof(EveryplayPanel)));
		GameObject el = Go(ep.gameObject, "Panel/ContentLayout");
		Btn(el, "FirstRow/StartRecordButton", ep.startRecordButtonClick);
		Btn(el, "FirstRow/StopRecordButton", ep.stopRecordButtonClick);
		Btn(el, "FirstRow/ShareButton", ep.shareButtonClick);
		Btn(el, "SecondRow/EveryplayButton", ep.everyplayButtonClick);
		Tgl(el, "SecondRow/FaceCamToggleButton", v => ep.faceCameraButtonClick());
		InfoLine(el);

		MarketPanel mp = C<MarketPanel>(Panel(m, "MarketPanel", typeof(MarketPanel)));
		GameObject ml = Go(mp.gameObject, "Panel/ContentLayout");
		// The "Panel" child that Panel() made is itself made a button, wired to panelClick.
		Btn(mp.gameObject, "Panel", mp.panelClick);
		InfoLine(ml);
		GameObject dl = Go(ml, "DescriptionLine", typeof(DescriptionLine));
		// All four description-line buttons call the same descButtonClick handler.
		Btn(dl, "ButtonLabel/Buttons/BackButton", mp.descButtonClick);
		Btn(dl, "ButtonLabel/Buttons/BuyButton", mp.descButtonClick);
		Btn(dl, "ButtonLabel/Buttons/StartButton", mp.descButtonClick);
		Go(dl, "ButtonLabel/Text", typeof(Text));
		Btn(dl, "Button", mp.descButtonClick);
		Go(dl, "Label", typeof(Text));
		GameObject mb = Go(mp.gameObject, "MenuBar", typeof(MarketMenuBar));
		GameObject mbb = Go(mb, "ContentLayout/Buttons");
		Btn(mbb, "StartGameButton", startGame);
		GameObject share = ShareBtn(mbb, "ShareButton", mp.shareButtonClick);
		GameObject ws = Btn(mbb, "WorkshopButton", mp.workshopButtonClick, typeof(WorkshopButton));
		Go(ws, "Icon/Disabled");
		// Fills private fields by reflection. If a field of that name does not exist, GetField
		// returns null and SetValue throws NullReferenceException.
		SetField(C<MarketMenuBar>(mb), "_shareButton", C<galveLix.ShareButton>(share));
		SetField(C<MarketMenuBar>(mb), "_workshopButton", C<WorkshopButton>(ws));
		// The market menu bar is deactivated only after its buttons and fields are wired.
		Off(mb);

		LanguagePanel lp = C<LanguagePanel>(Panel(m, "LanguagePanel", typeof(LanguagePanel)));
		GameObject ll = Go(lp.gameObject, "Panel/ContentLayout");
		Bevel(Btn(ll, "FirstRow/ChineseButton", lp.chineseButtonClick));
		Bevel(Btn(ll, "FirstRow/UsEnglishButton", lp.usEnglishButtonClick));
		Bevel(Btn(ll, "FirstRow/EnglishButton", lp.englishButtonClick));
		Bevel(Btn(ll, "FirstRow/FrenchButton", lp.frenchButtonClick));
		Bevel(Btn(ll, "SecondRow/GermanButton", lp.germanButtonClick));
		Bevel(Btn(ll, "SecondRow/ItalianButton", lp.italianButtonClick));
		Bevel(Btn(ll, "SecondRow/RussianButton", lp.russianButtonClick));
		Bevel(Btn(ll, "SecondRow/UkrainianButton", lp.ukrainianButtonClick));

		galveLix.SharePanel shp = C<galveLix.SharePanel>(Panel(m, "SharePanel", typeof(galveLix.SharePanel)));
		GameObject shl = Go(shp.gameObject, "Panel/ContentLayout");
		ShareIcon(shl, "Icon_1");
		Btn(shl, "CloseButton", shp.closeButtonClick);
		Btn(shl, "ShareButton", shp.shareButtonClick);
		return mm;
	}

	/// <summary>
	/// The script sits on the outer object, which is returned inactive; the MenuPanel structure
	/// goes under its "Panel" child.
	/// </summary>
	static GameObject Panel(GameObject parent, string name, Type panel)
	{
		GameObject go = Off(Go(parent, name, panel));
		Go(go, "Panel/PatternMask");
		Go(go, "Panel/ContentLayout");
		return go;
	}

	static GameObject Bevel(GameObject go) { Go(go, "Bevel"); return go; }
	/// <summary>
	/// Both the component type and the object name are InfoLine, with a Text child under it.
	/// </summary>
	static void InfoLine(GameObject layout) { Go(layout, "InfoLine", typeof(galveLix.InfoLine)); Go(layout, "InfoLine/Text", typeof(Text)); }

	static GameObject ShareBtn(GameObject parent, string path, UnityAction onClick)
	{
		GameObject go = Btn(parent, path, onClick, typeof(galveLix.ShareButton));
		// Each platform icon gets an ElementAccentuator, an Active Image and a Disabled child.
		foreach (string icon in new[] { "AndroidIcon", "IOSIcon" })
		{
			Go(go, icon, typeof(ElementAccentuator));
			Go(go, icon + "/Active", typeof(Image));
			Go(go, icon + "/Disabled");
		}
		return go;
	}

	static void ShareIcon(GameObject parent, string path)
	{
		GameObject icon = Go(parent, path, typeof(galveLix.ShareItemRenderer));
		Go(icon, "Text", typeof(Text));
		Go(icon, "DescText", typeof(Text));
		Go(icon, "RawImage", typeof(RawImage));
	}

	static void SetField(object target, string field, object value)
	{
		// Public and non-public instance fields of the target's own type are both searched.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}

	static void buildNotifications(GameObject m)
	{
		GameObject n = Go(m, "Notifications", typeof(Notifications));

		FreeCupsBar free = C<FreeCupsBar>(Bar(n, "FreeCupsLine", typeof(FreeCupsBar)));
		Go(free.gameObject, "ContentLayout/StateDelay/AmountText", typeof(Text));
		Go(free.gameObject, "ContentLayout/StateDelay/Text", typeof(Text));
		Go(free.gameObject, "ContentLayout/StateReady/Text", typeof(Text));
		Bevel(Btn(free.gameObject, "ContentLayout/StateReady/YesButton", free.yesButtonClick));

		RateUsBar rate = C<RateUsBar>(Bar(n, "RateUsLine", typeof(RateUsBar)));
		Go(rate.gameObject, "ContentLayout/Text", typeof(Text));
		Bevel(Btn(rate.gameObject, "ContentLayout/YesButton", rate.yesButtonClick));

		EarnCupsBar earn = C<EarnCupsBar>(Bar(n, "EarnCupstLine", typeof(EarnCupsBar)));
		Go(earn.gameObject, "ContentLayout/StateEarn/Text", typeof(Text));
		Bevel(Btn(earn.gameObject, "ContentLayout/StateEarn/YesButton", earn.yesButtonClick));
		Go(earn.gameObject, "ContentLayout/StateEarned/AmountText", typeof(Text));
		Go(earn.gameObject, "ContentLayout/StateEarned/Text", typeof(Text));

		QuestBar quest = C<QuestBar>(Bar(n, "QuestLine", typeof(QuestBar)));
		Go(quest.gameObject, "ContentLayout/Text", typeof(Text));
		Go(Bevel(Btn(quest.gameObject, "ContentLayout/YesButton", quest.yesButtonClick, typeof(ElementAccentuator))), "Active", typeof(Image));

		SpareBar spare = C<SpareBar>(Bar(n, "SpareLine", typeof(SpareBar)));
		Go(spare.gameObject, "ContentLayout/Text", typeof(Text));
		Bevel(Btn(spare.gameObject, "ContentLayout/WorkshopButton", spare.workshopButtonClick));

		WinVehicleBar win = C<WinVehicleBar>(Bar(n, "WinVehicleLine", typeof(WinVehicleBar)));
		Go(win.gameObject, "ContentLayout/StateDelay/AmountText", typeof(Text));
		Go(win.gameObject, "ContentLayout/StateDelay/Text", typeof(Text));
		Go(win.gameObject, "ContentLayout/StateReady/Text", typeof(Text));
		Bevel(Btn(win.gameObject, "ContentLayout/StateReady/YesButton", win.yesButtonClick));

		ContinueBar cont = C<ContinueBar>(Bar(n, "ContinueLine", typeof(ContinueBar)));
		Go(cont.gameObject, "ContentLayout/CounterText", typeof(Text));
		InfoLine(Go(cont.gameObject, "ContentLayout"));
		Bevel(Btn(cont.gameObject, "ContentLayout/Buttons/CoinsButton", cont.coinsButtonClick));
		Bevel(Btn(cont.gameObject, "ContentLayout/Buttons/AdsButton", cont.adsButtonClick));
	}

	/// <summary>
	/// Like Panel, but PatternMask and ContentLayout sit directly under the bar, with no Panel
	/// level.
	/// </summary>
	static GameObject Bar(GameObject parent, string name, Type bar)
	{
		GameObject go = Off(Go(parent, name, bar));
		Go(go, "PatternMask");
		Go(go, "ContentLayout");
		return go;
	}

	static void buildRace(GameObject gl, Func<AudioSource> A)
	{
		Go(gl, "Obstacles", typeof(ObstacleManager));
		GameObject items = Go(gl, "Items", typeof(RoadManager));
		// Traced: i=0 places RoadElement_start at z=0, then RoadElement_1 goes at z=-24, -48, -72,
		// -96 and -120. The 24-unit steps match the elements' length, so the road runs unbroken
		// behind the start.
		for (int i = 0; i < 6; i++)
		{
			string n = i == 0 ? "RoadElement_start" : "RoadElement_1";
			Instance("Constructor/" + n, items, n).transform.localPosition = new Vector3(0f, 0f, -24f * i);
		}

		GameObject pl = Go(gl, "Player", typeof(Rigidbody), typeof(PlayerController));
		Rigidbody rb = C<Rigidbody>(pl);
		rb.useGravity = false;
		// Gravity is off, Y is frozen and the player may only rotate about Y, so the body stays in
		// the road plane.
		rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		Instance("Vehicles/FormulaOne", pl, "FormulaOne");
		GameObject col = Go(pl, "Collider");
		// The car's collider is a Player-tagged trigger on the "Trigger" layer. ColliderLong,
		// below, is longer and keeps the default layer.
		Box(col, new Vector3(1.6f, 1f, 3.6f), true, "Player");
		col.layer = LayerMask.NameToLayer("Trigger");
		Box(Go(pl, "ColliderLong"), new Vector3(1.8f, 1f, 6f), true, "Player");
		Mesh(Go(pl, "BoosterHalo"));
		PlayerController pc = C<PlayerController>(pl);
		pc.transmissionUp = A(); pc.transmissionDown = A(); pc.oilPuddle = A(); pc.engineLoop = A();
		pc.vehicleCrash = A(); pc.vehicleFrictionLoop = A();
		pc.engineLoop.loop = true; pc.vehicleFrictionLoop.loop = true;
		// Shares GalveLix's main theme source rather than adding a new one. buildMain sets it
		// before calling buildRace, and GetComponent<GalveLix> also finds a TeaserScenario.
		pc.mainTheme = C<GalveLix>(gl).mainTheme;
		pc.transmissionStep = 6f; pc.transmissionTime = 6f; pc.collisionTime = 1.5f;
		pc.defaultParticleMaterial = new Material(Shader.Find("Standard"));
		pc.customParticleMaterial = new Material(Shader.Find("Standard"));

		Go(gl, "PlayerCollisionParticles", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		GameObject oil = Go(gl, "PlayerOilParticles", typeof(PlayerParticleController));
		Go(oil, "PlayerOilParticlesLeft", typeof(ParticleSystem));
		Go(oil, "PlayerOilParticlesRight", typeof(ParticleSystem));

		// follows the player; what leaves it behind goes back to the pools
		GameObject cl = Go(gl, "Collector", typeof(Rigidbody), typeof(ObjectCollector));
		C<Rigidbody>(cl).isKinematic = true;
		C<Rigidbody>(cl).useGravity = false;
		// 60×20×180 centred 60 back, so the trigger spans from 150 behind the collector to 30
		// ahead of it.
		BoxCollider cb = Box(cl, new Vector3(60f, 20f, 180f), true);
		cb.center = new Vector3(0f, 0f, -60f);

		Go(gl, "BonusScore", typeof(BonusScore));
		Go(gl, "BonusScore/Text", typeof(Text));
		Go(gl, "BoosterScore", typeof(BoosterScore));
		foreach (string b in Boosts) Go(gl, "BoosterScore/Sensors/" + b, typeof(Image));
		Go(gl, "Market", typeof(MarketController));
		// The side wall sits 9 units to the left of the road's centre line.
		Go(gl, "SideWall", typeof(SideWallController)).transform.localPosition = new Vector3(-9f, 0f, 0f);
		Go(gl, "Blueprint");

		GameObject cams = Go(gl, "Cameras", typeof(CameraController), typeof(galveLix.PaparazzoController), typeof(SlowMotionController));
		cams.transform.localPosition = new Vector3(0f, 0f, 20f);
		// Both cameras are tagged main, start 8 above the rig (which sits 20 ahead) and have their
		// film effects disabled.
		foreach (string c in new[] { "LandscapeCamera", "PortraitCamera" })
		{
			Camera cam = Cam(cams, c, true);
			cam.gameObject.AddComponent<NoiseAndScratches>().enabled = false;
			cam.gameObject.AddComponent<SepiaTone>().enabled = false;
			cam.transform.localPosition = new Vector3(0f, 8f, 0f);
		}
		// FindChild reaches the camera just made, so only the landscape camera starts active.
		Off(cams.transform.FindChild("PortraitCamera").gameObject);
		for (int i = 1; i <= 2; i++) Off(Cam(cams, "ScreenShot_" + i, false).gameObject);
		GameObject sounds = Go(cams, "Sounds", typeof(SoundManager));
		foreach (string s in new[] { "BonusPlatinumAdd", "SharePreview", "GiftOpen", "BoostExplosive", "BoostPortal", "BoostRam", "BoostWeapon", "ButtonClick", "ButtonClickDisabled" })
			Go(sounds, s, typeof(AudioSource));
		SoundManager sm = C<SoundManager>(sounds);
		// Go with no component types finds the existing child and adds nothing.
		sm.boostExplosive = C<AudioSource>(Go(sounds, "BoostExplosive"));
		sm.boostPortal = C<AudioSource>(Go(sounds, "BoostPortal"));
		sm.boostRam = C<AudioSource>(Go(sounds, "BoostRam"));
		sm.boostWeapon = C<AudioSource>(Go(sounds, "BoostWeapon"));
	}

	// the market's vehicle portrait set (MarketPanel's share button)
	static void buildPresentation(GameObject root)
	{
		GameObject vp = Go(root, "VehiclePresentation", typeof(VehiclePresentation));
		// Two cameras, each with a matching decoration slot, plus one road element and a
		// FormulaOne instance to pose.
		for (int i = 1; i <= 2; i++)
		{
			Cam(vp, "Cameras/Camera_" + i, false);
			Go(vp, "Decorations/Camera_" + i);
		}
		Instance("Constructor/RoadElement_1", Go(vp, "Items"), "RoadElement_1");
		Instance("Vehicles/FormulaOne", Go(vp, "Player"), "FormulaOne");
	}

	// ---- Workshop --------------------------------------------------------------------------------------------
	static void buildWorkshop()
	{
		// the build sits at the world's origin, over its base;
		// the camera orbits its centre on a rig (MatrixMove), looking down at the build's floor, so that a tap
		// at the screen's centre lands on it
		GameObject vehicle = new GameObject("Vehicle");
		Go(vehicle, "Suspension");
		Matrix matrix = C<Matrix>(Go(vehicle, "Matrix", typeof(Matrix)));
		// the base under the matrix's floor, hit as a part (no Spare): an emptied build starts on it
		Box(new GameObject("Base"), new Vector3(Matrix.XDimension, 1f, Matrix.ZDimension) * Workshop.CellSize, false, "VehicleParticle")
			.transform.position = new Vector3(Matrix.XDimension, -1f, Matrix.ZDimension) * (Workshop.CellSize * 0.5f);
		GameObject rig = new GameObject("CameraRig", typeof(MatrixMove));
		// The rig sits at the centre of the matrix volume: each dimension times half a cell.
		rig.transform.position = new Vector3(Matrix.XDimension, Matrix.YDimension, Matrix.ZDimension) * (Workshop.CellSize * 0.5f);
		GameObject cam = Go(rig, "Main Camera", typeof(Camera), typeof(MatrixRoll), typeof(MatrixZoom));
		cam.tag = "MainCamera";
		// A world position set after parenting: 2 above and 7 behind the rig's centre.
		cam.transform.position = rig.transform.position + new Vector3(0f, 2f, -7f);
		cam.transform.LookAt(new Vector3(2.25f, 0.9f, 3.1f));

		GameObject sp = new GameObject("SoundPlayer", typeof(dralaVio.SoundPlayer));
		Go(sp, "ButtonClick", typeof(AudioSource));
		Go(sp, "CreatePreview", typeof(AudioSource));

		GameObject pc = Off(new GameObject("PaparazzoCamera", typeof(Camera), typeof(dralaVio.PaparazzoController)));
		Go(pc, "ShareMenu/Bar/Text", typeof(Text));

		GameObject menu = new GameObject("Menu", typeof(Canvas), typeof(WorkshopMenu));
		// one group for both palettes and the Remove tool: its active toggle is the tool in hand
		ToggleGroup group = C<ToggleGroup>(Go(menu, "CubePalette/ItemList", typeof(ToggleGroup)));
		// Both palettes take the group held by CubePalette/ItemList, so picking an item in either
		// one switches off the others.
		Palette(menu, "CubePalette", typeof(CubePalette), group);
		Palette(menu, "SparePalette", typeof(SparePalette), group);
		Toggle remove = Tgl(menu, "ToolBox/Remove", null, group);
		// The Remove toggle starts on, which sets the group's initial state.
		remove.isOn = true;

		dralaVio.MenuBar bar = C<dralaVio.MenuBar>(Go(menu, "MenuBar", typeof(dralaVio.MenuBar)));
		Go(bar.gameObject, "NameInputField", typeof(InputField));
		Btn(bar.gameObject, "HelpButton", bar.helpButtonClick);
		Btn(bar.gameObject, "PlayButton", bar.playButtonClick);
		Btn(bar.gameObject, "ResetButton", bar.resetButtonClick);
		Btn(bar.gameObject, "DefaultButton", bar.resetDefaultButtonClick);
		Btn(bar.gameObject, "PurchaseButton", bar.purchaseButtonClick);
		Btn(bar.gameObject, "ShareButton", bar.shareButtonClick);
		Btn(bar.gameObject, "StoreButton", bar.storeButtonClick);

		// Unlike the main scene's panels, these Workshop panels are built active.
		HelpPanel help = C<HelpPanel>(Go(menu, "HelpPanel", typeof(HelpPanel)));
		Btn(help.gameObject, "OkButton", help.okButtonClick);
		ConfirmationPanel reset = C<ConfirmationPanel>(Go(menu, "ResetConfirmationPanel", typeof(ConfirmationPanel)));
		Btn(reset.gameObject, "OkButton", reset.okButtonClick);
		Btn(reset.gameObject, "CancelButton", reset.cancelButtonClick);
		dralaVio.SharePanel share = C<dralaVio.SharePanel>(Go(menu, "SharePanel", typeof(dralaVio.SharePanel)));
		share.paparazzo = C<dralaVio.PaparazzoController>(pc);
		Go(share.gameObject, "ShareItemRenderer", typeof(dralaVio.ShareItemRenderer));
		Go(share.gameObject, "ShareItemRenderer/RawImage", typeof(RawImage));
		Btn(share.gameObject, "OkButton", share.okButtonClick);
		Btn(share.gameObject, "ShareButton", share.shareButtonClick);
		StoreGratitudePanel thanks = C<StoreGratitudePanel>(Go(menu, "StoreGratitudePanel", typeof(StoreGratitudePanel)));
		Btn(thanks.gameObject, "OkButton", thanks.okButtonClick);
		StorePanel store = C<StorePanel>(Go(menu, "StorePanel", typeof(StorePanel)));
		Btn(store.gameObject, "OkButton", store.okButtonClick);
		for (int i = 1; i <= 3; i++)
		{
			// The for variable i is one variable shared by every closure and reads 4 after the
			// loop. This copy gives each item's click its own 1, 2 or 3.
			int index = i;
			GameObject item = Btn(store.gameObject, "Items/Item_" + i, () => store.itemClick(index), typeof(StoreItemRenderer));
			C<StoreItemRenderer>(item).identifier = "sparePack_" + i;
			// Traced: the items are sparePack_1 to sparePack_3 with amounts 40, 80 and 120.
			C<StoreItemRenderer>(item).amount = i * 40;
			Go(item, "AmountLabel", typeof(Text));
			Go(item, "Label", typeof(Text));
		}

		Workshop ws = C<Workshop>(new GameObject("Workshop", typeof(Workshop), typeof(MatrixInput)));
		ws.menu = C<WorkshopMenu>(menu);
		ws.matrix = matrix;
		// MatrixInput sits on the same object as Workshop and is wired to it by hand.
		C<MatrixInput>(ws.gameObject).workshop = ws;
		Overlay();
	}

	static GameObject Palette(GameObject menu, string name, Type palette, ToggleGroup group)
	{
		GameObject p = Go(menu, name, palette);
		Palette pal = (Palette)p.GetComponent(palette);
		// Every palette has UpButton and DownButton, so Host's click needs a path end such as
		// "SparePalette/DownButton" to tell them apart.
		Btn(p, "UpButton", pal.prevButtonClick);
		Btn(p, "DownButton", pal.nextButtonClick);
		// A single item renderer with a Toggle in the shared group.
		GameObject r = Go(p, "ItemList/PaletteItemRenderer", typeof(Toggle), typeof(ItemRenderer));
		C<Toggle>(r).group = group;
		Go(r, "Background");
		Go(r, "Icon", typeof(Image));
		Go(r, "Label", typeof(Text));
		return p;
	}

	// ---- test ------------------------------------------------------------------------------------------------
	// every vehicle side by side (TestScene prints their table), a crashed car it pushes, and the pool round trip
	static void buildTest()
	{
		GameObject root = new GameObject("TestScene");
		Cam(root, "Main Camera", true).transform.localPosition = new Vector3(0f, 5f, 10f);
		GameObject vehicles = Go(root, "Vehicles");
		// i counts every car, including skipped ones, so x = 4·i leaves gaps. FormulaOne sits at
		// 0, Slot_1 is skipped (leaving 4 empty), SlotDice goes to 8 and BabyCar to 12.
		for (int i = 0; i < Cars.Length; i++)
		{
			// the workshop build has wheels only once it is placed on the road or in the market
			if (Cars[i].controller == typeof(SlotVehicleController)) continue;
			Instance("Vehicles/" + Cars[i].name, vehicles, Cars[i].name).transform.localPosition = new Vector3(4f * i, 0f, 0f);
		}
		// The crashed FormulaOne is placed under the test root; TestScene gets its transform
		// below.
		GameObject broken = Instance("Vehicles/FormulaOneRigid", root, "FormulaOneRigid");
		GameObject marker = Go(root, "Marker");
		Go(root, "TestCollider", typeof(TestCollider));
		TestScene ts = root.AddComponent<TestScene>();
		ts.markerObject = marker.transform;
		// The scene's marker and crashed car are handed to TestScene through its public fields.
		ts._brokenTransform = broken.transform;
	}
}
