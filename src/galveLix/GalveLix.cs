/*
 * Runs one race scene as a singleton that links the player, the market, the menus and the social,
 * analytics, ads and store services. Awake claims the instance, initializes the settings and spare
 * managers, and fills the object pool. Start then opens either the race or the start menu and
 * subscribes to events from the menu, the player and the market. Update pushes distance, speed and
 * cups to the HUD and the social scores every fifth frame. A gameOver event from the player starts
 * slow motion and a screenshot, then a 3-second timer that shows the finish menu, reports records
 * and quests, and sends analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using dralaVio;

using branoren;

using GooglePlayGames;

namespace galveLix
{
	public class GalveLix : MonoBehaviour
	{
		// Singleton instance.
		static private GalveLix _instance = null;

		/// <summary>
		/// Played by Start once gameSessionCount is above zero; before that, menuTheme plays
		/// instead.
		/// </summary>
		public AudioSource mainTheme;
		public AudioSource menuTheme;

		private ObstacleManager         _obstacleManager;
		private RoadManager             _roadManager;
		private PlayerController        _player;
		private BonusScore				_bonusScore;
		private BoosterScore			_boosterScore;
		private MarketController        _market;
		private EnvironmentSettings     _environment;
		private CameraController        _mainCamera;
		private SoundManager            _soundManager;
		private SideWallController      _sideWall;
		private PaparazzoController     _paparazzo;
		private ShareImageComposer      _imageComposer;
		private SlowMotionController	_slowMotion;
		private MainMenu				_mainMenu;
		private VehiclePresentation		_vehiclePresentation;

		/// <summary>
		/// The time scale that unpausing restores. Start sets it after forcing Time.timeScale to 1.
		/// </summary>
		private float 				    _timeScale = 1f;
		/// <summary>
		/// Cups collected since this scene started. They are already added to the stored total as
		/// they arrive; this count only feeds the log and one analytics report after game over.
		/// </summary>
		private int                     _sessionCups;
		/// <summary>
		/// Every spare item granted this session, kept so that each one can be reported to
		/// analytics once the race ends.
		/// </summary>
		private List<SpareData>         _spareDataList = new List<SpareData>();
		/// <summary>
		/// The last orientation pushed to the camera, market and player. On mobile it lets
		/// updateOrientation skip pushes when nothing has changed.
		/// </summary>
		private ScreenOrientation       _orientation;

		/// <summary>
		/// Throws instead of returning null when Awake has not run yet, so a wrong call order fails
		/// at the point of access.
		/// </summary>
		static public GalveLix instance {
			get {
				if (_instance != null) {
					return _instance;
				} else {
					throw new UnityException("GalveLix instance is not initialized.");
				}
			}
		}
		
		/// <summary>
		/// Each component property finds its object by child name on first access and caches it. If
		/// the child is renamed or missing, FindChild returns null and the chained GetComponent
		/// throws. The cache test uses Unity's null check, so a destroyed component is looked up
		/// again.
		/// </summary>
		public ObstacleManager obstacleManager {
			get {
				if (_obstacleManager == null) {
					_obstacleManager = transform.FindChild("Obstacles").GetComponent<ObstacleManager>();
				}
				return _obstacleManager;
			}
		}

		public RoadManager roadManager {
			get {
				if (_roadManager == null) {
					_roadManager = transform.FindChild("Items").GetComponent<RoadManager>();
				}
				return _roadManager;
			}
		}

		public PlayerController player {
			get {
				if (_player == null) {
					_player = transform.FindChild("Player").GetComponent<PlayerController>();
				}
				return _player;
			}
		}

		protected BonusScore bonusScore {
			get {
				if (_bonusScore == null) {
					_bonusScore = transform.FindChild("BonusScore").GetComponent<BonusScore>();
				}
				return _bonusScore;
			}
		}

		protected BoosterScore boosterScore {
			get {
				if (_boosterScore == null) {
					_boosterScore = transform.FindChild("BoosterScore").GetComponent<BoosterScore>();
				}
				return _boosterScore;
			}
		}

		public MarketController market {
			get {
				if (_market == null) {
					_market = transform.FindChild("Market").GetComponent<MarketController>();
				}
				return _market;
			}
		}

		/// <summary>
		/// Looked up under the parent instead of this transform, as are mainMenu and
		/// vehiclePresentation.
		/// </summary>
		public EnvironmentSettings environment {
			get {
				if (_environment == null) {
					_environment = transform.parent.FindChild("EnvironmentSettings").GetComponent<EnvironmentSettings>();
				}
				return _environment;
			}
		}

		/// <summary>
		/// The Cameras object carries the camera, paparazzo and slow-motion components itself; the
		/// sound manager and image composer sit on its children.
		/// </summary>
		public CameraController mainCamera {
			get {
				if (_mainCamera == null) {
					_mainCamera = transform.FindChild("Cameras").GetComponent<CameraController>();
				}
				return _mainCamera;
			}
		}

		public SoundManager soundManager {
			get {
				if (_soundManager == null) {
					_soundManager = transform.FindChild("Cameras").FindChild("Sounds").GetComponent<SoundManager>();
				}
				return _soundManager;
			}
		}

		public SideWallController sideWall {
			get {
				if (_sideWall == null) {
					_sideWall = transform.FindChild("SideWall").GetComponent<SideWallController>();
				}
				return _sideWall;
			}
		}

		public PaparazzoController paparazzo {
			get {
				if (_paparazzo == null) {
					_paparazzo = transform.FindChild("Cameras").GetComponent<PaparazzoController>();
				}
				return _paparazzo;
			}
		}

		public ShareImageComposer imageComposer {
			get {
				if (_imageComposer == null) {
					Transform cameras = transform.FindChild("Cameras");
					_imageComposer = cameras.FindChild("ShareImageComposer").GetComponent<ShareImageComposer>();
				}
				return _imageComposer;
			}
		}

		public SlowMotionController slowMotion {
			get {
				if (_slowMotion == null) {
					_slowMotion = transform.FindChild("Cameras").GetComponent<SlowMotionController>();
				}
				return _slowMotion;
			}
		}

		public MainMenu mainMenu {
			get {
				if (_mainMenu == null) {
					_mainMenu = transform.parent.FindChild("MainMenu").GetComponent<MainMenu>();
				}
				return _mainMenu;
			}
		}

		public VehiclePresentation vehiclePresentation {
			get {
				if (_vehiclePresentation == null) {
					_vehiclePresentation = transform.parent.FindChild("VehiclePresentation").GetComponent<VehiclePresentation>();
				}
				return _vehiclePresentation;
			}
		}

		/// <summary>
		/// Paused means a global time scale of 0, so any code that zeroes Time.timeScale also reads
		/// as paused here. Setting the value does nothing while the player is automatic or crashed.
		/// Unpausing restores _timeScale, not a fixed 1, and AudioListener.pause follows the value
		/// in both directions.
		/// </summary>
		public bool pauseGame {
			get {
				return (Time.timeScale == 0f);
			}
		
			set {
				if (!player.isAutomatic && player.state!="crash") {
					if (value) {
						Time.timeScale = 0f;
						mainMenu.showPauseMenu();
					} else {
						Time.timeScale = _timeScale;
						mainMenu.hidePauseMenu();
					}
					AudioListener.pause = value;
				}
			}
		}

		/// <summary>
		/// Charges the player's booster first, then shows the booster pickup at the given world
		/// position.
		/// </summary>
		public void addBooster(string name, Vector3 position) {
			player.chargeBooster();

			boosterScore.addBooster(name, position);
		}

		/// <summary>
		/// Cups go into the stored total at once, so they are kept even if the game-over handler
		/// never runs.
		/// </summary>
		public void addCups(int count, Vector3 position) {
			SettingManager.instance.cups += count;

			_sessionCups += count;

			Console.warning("addCups(): " + count + " - " + _sessionCups);

			bonusScore.addCups(count, position);
		}

		public bool hasSessionSpare {
			get {
				return (_spareDataList.Count > 0);
			}
		}

		/// <summary>
		/// Picks a random name from the palette for the type and grants a fixed amount: 1 for an
		/// avatar, 4 for a cube and 2 for a suspension. The int overload of Random.Range excludes
		/// its upper bound, so the index stays inside the array. Any type not listed grants
		/// nothing. Each grant goes both into the session list for analytics and into SpareManager
		/// for storage.
		/// </summary>
		public void addSpare(Spare.ItemType type, Vector3 position) {
			switch (type) {
			case Spare.ItemType.Avatar:
				int avatarIndex = UnityEngine.Random.Range(0, SparePalette.avatarItems.Length);
				string avatarName = SparePalette.avatarItems[avatarIndex];
				_spareDataList.Add(new SpareData(avatarName, 1));
				SpareManager.instance.addSpare(avatarName, 1);
				break;
			case Spare.ItemType.Cube:
				int cubeIndex = UnityEngine.Random.Range(0, CubePalette.cubeItems.Length);
				string cubeName = CubePalette.cubeItems[cubeIndex];
				_spareDataList.Add(new SpareData(cubeName, 4));
				SpareManager.instance.addSpare(cubeName, 4);
				break;
			case Spare.ItemType.Suspension:
				int suspensionIndex = UnityEngine.Random.Range(0, SparePalette.suspensionItems.Length);
				string suspensionName = SparePalette.suspensionItems[suspensionIndex];
				_spareDataList.Add(new SpareData(suspensionName, 2));
				SpareManager.instance.addSpare(suspensionName, 2);
				break;
			}
		}

		/// <summary>
		/// Clears the boost both on the player and on the sensor panel's indicator.
		/// </summary>
		public void unchargeBooster() {
			player.unchargeBooster();
			mainMenu.sensorPanel.setBoost(false);
		}

		/// <summary>
		/// continueSequence waits between steps, so it has to run as a coroutine on this behaviour.
		/// </summary>
		public void continueRace() {
			Console.warning("continueRace()");
			StartCoroutine(continueSequence());
		}

		/// <summary>
		/// One second after the call, the concrete obstacles explode with a sound; half a second
		/// later the player is reassembled, the finish bar is hidden and the pause button returns.
		/// WaitForSeconds uses scaled time, so the sequence stalls while the game is paused.
		/// </summary>
		public IEnumerator continueSequence() {
			Console.warning("Wait");
			yield return new WaitForSeconds(1f);

			Console.warning("Explode");
			soundManager.boostExplosive.Play();

			obstacleManager.explodeConcretes();
			yield return new WaitForSeconds(.5f);

			Console.warning("Assemble");
			player.assemble();
			mainMenu.finishBar.hide();
			mainMenu.instrumentPanel.pauseButton.SetActive(true);
		}

		// Events.

		private void onGameOver(CustomEvent customEvent) {
			// Handles the player's gameOver event. Slow motion runs during the tutorial, closing
			// any open tutorial views first. Outside the tutorial it runs only when this run's
			// distance or speed beats the stored top.
			if(SettingManager.instance.tutorialEnabled) {
				if(mainMenu.tutorialInput.isOpened) {
					mainMenu.tutorialInput.hide();
				}

				if(mainMenu.tutorialPanel.isOpened) {
					mainMenu.tutorialPanel.close();
				}

				slowMotion.activate();
			} else if((SocialDecorator.instance.distance>SocialDecorator.instance.distanceTop) || 
			          (SocialDecorator.instance.speed>SocialDecorator.instance.speedTop))
			{
					slowMotion.activate();
			}

			// A speed record starts no paparazzo shot here. A distance record starts a Distance
			// shot with 0.25, and any other run starts a Common shot with 0.75.
			if(SocialDecorator.instance.speed>SocialDecorator.instance.speedTop) {
			} else if(SocialDecorator.instance.distance>SocialDecorator.instance.distanceTop) {
				paparazzo.activate(0.25f, 0, ScreenshotData.Type.Distance);
			} else {
				paparazzo.activate(0.75f, 0, ScreenshotData.Type.Common);
			}
			mainMenu.instrumentPanel.pauseButton.SetActive(false);

			// A one-shot 3000 ms timer delays the finish screen; its handler removes its own
			// listener.
			Timer timer = new Timer(3000, 1);
			timer.addEventListener("timerComplete", onGameOverTimerComplete);
			timer.start();
		}

		private void onGameOverTimerComplete(CustomEvent customEvent) {
			Timer timer = customEvent.target as Timer;
			timer.removeEventListener("timerComplete", onGameOverTimerComplete);

			SettingManager.instance.questTrigger(player);

			// distanceTop > 0 keeps the ratio from dividing by zero. Continue is allowed only
			// above 65% of the best distance. For example, 700 of 1000 gives 0.7 and allows it,
			// while 600 gives 0.6 and does not. In the tutorial, or with no best distance yet,
			// isContinueAllowed keeps its previous value.
			if(!SettingManager.instance.tutorialEnabled && SocialDecorator.instance.distanceTop>0) {
				float distanceAchievement = ((float)SocialDecorator.instance.distance / SocialDecorator.instance.distanceTop);
				SettingManager.instance.isContinueAllowed = (distanceAchievement>0.65f);
				Console.trace("distanceAchievement = " + distanceAchievement);
			}

			// Shown before the tutorial flag is cleared below, so the finish menu still knows this
			// run was the tutorial.
			mainMenu.showFinishMenu(SettingManager.instance.tutorialEnabled);

			SettingManager.instance.gameSessionOverall++;
			SettingManager.instance.gameSessionCount++;

			// The tutorial message depends on whether the player collided. Turning the tutorial
			// off here makes the next race a normal one.
			if(SettingManager.instance.tutorialEnabled) {
				if(player.isCollisioned) {
					mainMenu.tutorialPanel.gameOver("tutorial_lose");
				} else {
					mainMenu.tutorialPanel.gameOver("tutorial_crash");
				}
				SettingManager.instance.tutorialEnabled = false;

			} else {
				// Each beaten record is reported on its own, so one run can report distance and
				// speed together.
				if((SocialDecorator.instance.distance>SocialDecorator.instance.distanceTop) ||
				   (SocialDecorator.instance.speed>SocialDecorator.instance.speedTop))
				{
					if(SocialDecorator.instance.distance>SocialDecorator.instance.distanceTop) {
						SocialDecorator.instance.reportDistance();
					}

					if(SocialDecorator.instance.speed>SocialDecorator.instance.speedTop) {
						SocialDecorator.instance.reportSpeed();
					}
				}

				// Once more than 10 sessions have run overall and no quest is active, each
				// non-tutorial game over has a 35% chance to create a quest named after the
				// current vehicle plus "Quest".
				float questProb = UnityEngine.Random.value;
				if((SettingManager.instance.quest==null) && (SettingManager.instance.gameSessionOverall>10) && (questProb<0.35f)) {
					SettingManager.instance.quest = QuestFactory.create(SettingManager.instance.vehicle+"Quest");
				}
			}

			if(_sessionCups>0) {
				AnalyticsDecorator.instance.sourceCups(_sessionCups, "Gameplay");
			}
			for(int i=0;i<_spareDataList.Count;i++) {
				SpareData spareData = _spareDataList[i];
				AnalyticsDecorator.instance.sourceSpare(spareData.amount, spareData.name);
			}
			AnalyticsDecorator.instance.finishGame("Race");

			// Returns the vehicle to automatic control. This also makes later pauseGame toggles do
			// nothing until Start hands control back.
			player.isAutomatic = true;
		}

		private void onMarketChange(CustomEvent customEvent) {
			// The chosen name is saved even during a crash, and it is saved before SlotDice is
			// resolved, so the setting keeps "SlotDice" while a random available vehicle is what
			// actually gets built.
			string vehicle = (string)customEvent.data;

			SettingManager.instance.vehicle = vehicle;

			if(player.state!="crash") {

				if(vehicle=="SlotDice") {
					vehicle = SettingManager.instance.getRandomAvailableVehicle();
				}

				// Each vehicle needs three pooled prefabs: the body, "Particle" and "Rigid". Each
				// one is loaded once from Resources/Vehicles on first selection.
				if(!ObjectPool.hasInstance(vehicle)) {
					ObjectPool.poolInstanceFromResourses("Vehicles/"+vehicle, 1);
				}
				if(!ObjectPool.hasInstance(vehicle+"Particle")) {
					ObjectPool.poolInstanceFromResourses("Vehicles/"+vehicle+"Particle", 1);
				}
				if(!ObjectPool.hasInstance(vehicle+"Rigid")) {
					ObjectPool.poolInstanceFromResourses("Vehicles/"+vehicle+"Rigid", 1);
				}

				GameObject vehicleGameObject = ObjectPool.getInstance(vehicle, true);
				GameObject particleGameObject = ObjectPool.getInstance(vehicle+"Particle", true);
				GameObject rigidGameObject = ObjectPool.getInstance(vehicle+"Rigid", true);

				VehicleBase vehicleBase = vehicleGameObject.GetComponent<VehicleBase>();
				SlotVehicleController slotController = rigidGameObject.GetComponent<SlotVehicleController>();
				// Only vehicles whose rigid object has a SlotVehicleController get switched into
				// their rigid state.
				if(slotController!=null) {
					slotController.rigidState();
				}

				player.vehicle = vehicleGameObject.transform;
				player.vehicleRigid = rigidGameObject.transform;
				// Slot_1 sends its particle object to a separate custom slot on the player; every
				// other vehicle uses the regular one.
				if(vehicle=="Slot_1") {
					player.vehicleParticleCustom = particleGameObject.transform;
				} else {
					player.vehicleParticle = particleGameObject.transform;
				}
				player.state = "indefinite";
				if(player.booster!=null) {
					mainMenu.sensorPanel.setBoostType(player.booster.boostName);
				} else {
					mainMenu.sensorPanel.resetBoostType();
				}

				// The environment is chosen from the vehicle body's environment value and attached
				// to the road.
				environment.activate(vehicleBase.environment.ToString(), roadManager.transform);
			}
		}

		/// <summary>
		/// Serves the "paused" event from both the menu and the player. It plays a click and flips
		/// the pause state, subject to the guards in pauseGame.
		/// </summary>
		void onPauseGame(CustomEvent customEvent) {
			mainMenu.buttonClick.Play();
			this.pauseGame = !this.pauseGame;
		}

		/// <summary>
		/// A successful purchase identifier is stored as an owned vehicle. The market panel is
		/// updated only if it is open at that moment.
		/// </summary>
		private void onPurchaseComplete(bool success, string identifier) {
			Console.trace("GalveLix::onPurchaseComplete(): success=" + success + ", identifier=" + identifier);

			if(success) {
				SettingManager.instance.addVehicle(identifier);
				if(mainMenu.marketPanel.isOpened) {
					mainMenu.marketPanel.addVehicle(identifier);
				}
			} else {
				Console.error("Purchase fails.");
			}
		}

		public void updateLocale() {
			roadManager.updateLocale();
			mainMenu.notifications.updateLocale();
			mainMenu.instrumentPanel.updateLocale();
		}

		/// <summary>
		/// On Android and iOS the three components are told only when the device orientation
		/// changes. On other platforms the orientation comes from the window shape and is pushed on
		/// every call: wider than tall gives LandscapeLeft, and a square window counts as Portrait.
		/// </summary>
		private void updateOrientation() {
			if((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
				if(_orientation!=Screen.orientation) {
					_orientation = Screen.orientation;
					mainCamera.changeOrientation(_orientation);
					market.changeOrientation(_orientation);
					player.changeOrientation(_orientation);
				}
			} else {
				if(Screen.width>Screen.height) {
					_orientation = ScreenOrientation.LandscapeLeft;
				} else {
					_orientation = ScreenOrientation.Portrait;
				}

				mainCamera.changeOrientation(_orientation);
				market.changeOrientation(_orientation);
				player.changeOrientation(_orientation);
			}
		}

		// Overrides.

		public void Awake() {
			// Debug output is switched off before any of the setup below can log.
			Console.DEBUG = false;
			Console.handleLogMessages = false;
			Console.visible = false;
			FPSDisplay.DEBUG = false;
			Stats.DEBUG = false;

			// A second GalveLix throws here and leaves the first as the instance.
			if (_instance != null) {
				throw new UnityException("GalveLix instance is already initialized.");
			} else {
				_instance = this;
			}

			// Each manager is initialized only if it is not already, so loading this scene again
			// skips that setup, including the locale assignment.
			if(!SettingManager.instance.isInitialized) {
				SettingManager.instance.init(1.2f);

				Console.trace("Out of Brakes v" + Application.version);
				LocaleManager.locale = SettingManager.instance.locale;
			}

			if(!SpareManager.instance.isInitialized) {
				SpareManager.instance.init();
			}

			obstacleManager.initialize();

			// Prefabs are pooled up front with fixed counts per Resources path. Only FormulaOne's
			// body and rigid object are preloaded; other vehicles are pooled when chosen in
			// onMarketChange.
			ObjectPool.poolInstanceFromResourses("Vehicles/FormulaOne", 1);
			ObjectPool.poolInstanceFromResourses("Vehicles/FormulaOneRigid", 1);

			ObjectPool.poolInstanceFromResourses("Decoration/Bush_1", 32);
			ObjectPool.poolInstanceFromResourses("Decoration/Bush_2", 8);
			ObjectPool.poolInstanceFromResourses("Decoration/Bush_3", 8);
			ObjectPool.poolInstanceFromResourses("Decoration/Bush_4", 8);
			ObjectPool.poolInstanceFromResourses("Decoration/Bush_5", 8);

			ObjectPool.poolInstanceFromResourses("Constructor/UtilityPole", 4);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_1", 6);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_2", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_1", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_2", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_3", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_cross", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_lap", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_record", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_start", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_stadium_1", 1);
			ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_stadium_2", 1);

			// Pools GiftBox_1 through GiftBox_12, one of each.
			for(int i=1;i<=12;i++) {
				ObjectPool.poolInstanceFromResourses("Market/GiftBox_"+i, 1);
			}

			ObjectPool.poolInstanceFromResourses("SideWall/SignArrow", 9);
			ObjectPool.poolInstanceFromResourses("SideWall/SignCross", 9);
			ObjectPool.poolInstanceFromResourses("SideWall/SignSlash", 9);
			ObjectPool.poolInstanceFromResourses("SideWall/SignSquare", 9);
			ObjectPool.poolInstanceFromResourses("SideWall/Reminder", 1);
			ObjectPool.poolInstanceFromResourses("SideWall/AdOutOfBrakes", 1);
		}

		// Use this for initialization
		public virtual void Start () {
			// Rendering targets 60 fps while physics steps every 1/30 s.
			AudioListener.volume = 0f;
			
			Application.targetFrameRate = 60;
			
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.03333333f;

			ScreenOverlay.instance.fadeOut();

			// Once gameSessionCount is above zero (it is incremented after each game over), the
			// race starts at once under player control. Otherwise the start menu shows over an
			// automatic run, and sign-in, the store and notification cancelling are started from
			// here.
			if(SettingManager.instance.gameSessionCount>0) {
				player.isAutomatic = false;
				mainMenu.instrumentPanel.pauseButton.SetActive(true);

				mainMenu.showGameMenu(true);

				mainTheme.Play();

				AnalyticsDecorator.instance.startGame("Race");
			} else {
				// Gives the menu a random hue from 0 to 360 and a checker scroll speed between -10
				// and -30.
				CanvasColorizer.color = UnityEngine.Random.value * 360f;
				CheckerScroller.speed = -1f * UnityEngine.Random.Range(10f, 30f);

				mainMenu.instrumentPanel.pauseButton.SetActive(false);
				mainMenu.showStartMenu(SettingManager.instance.tutorialEnabled);
				player.isAutomatic = true;

				menuTheme.Play();

				SocialDecorator.instance.authenticate();
				StoreKitDecorator.instance.initialize();
				LocalNotificationDecorator.instance.cancelNotifications();

				AnalyticsDecorator.instance.playLanguage(SettingManager.instance.locale);
				AnalyticsDecorator.instance.startGame("Menu");
			}
			ScreenOverlay.instance.fadeOut();

			SettingManager.instance.isContinue = false;

			// Both values start at the stored total, so the HUD counts up from the cups owned at
			// scene start.
			mainMenu.instrumentPanel.cupsThreshold = SettingManager.instance.cups;
			mainMenu.instrumentPanel.cups = SettingManager.instance.cups;

			mainMenu.settingsPanel.applyState(true);

			_timeScale = Time.timeScale;

			// This loop ends only because poolInstance takes each child out of Blueprint;
			// otherwise childCount would never drop.
			Transform blueprint = transform.FindChild("Blueprint");
			while(blueprint.childCount>0) {
				Transform child = blueprint.GetChild(0);
				ObjectPool.poolInstance(child.gameObject);
			}
			
			// The listeners are added before market.init, so any change event raised during init
			// reaches onMarketChange.
			mainMenu.addEventListener("paused", onPauseGame);
			
			player.addEventListener("paused", onPauseGame);
			player.addEventListener("gameOver", onGameOver);
			
			market.addEventListener("change", onMarketChange);
			market.init(SettingManager.instance.vehicle);

			AnalyticsDecorator.instance.playVehicle(SettingManager.instance.vehicle);

			updateLocale();
			updateOrientation();
		}

		/// <summary>
		/// Forwards the pause state to the ad service. On pause it pauses the game through
		/// pauseGame, schedules gift reminders and saves both managers; on resume it cancels every
		/// scheduled notification.
		/// </summary>
		public void OnApplicationPause(bool pause) {
			AdsSonicDecorator.instance.pause = pause;

			if(pause) {
				pauseGame = true;

				if(SettingManager.instance.hasGiftReminder()) {
					DateTime timeNow = DateTime.Now;
					// Each reminder time is offset from the previous one. With a 3600 s gift
					// delay, they fall 1 hour, 1 day 1 hour, 4 days 1 hour and 11 days 1 hour from
					// now. The first is scheduled only when the delay is positive.
					// Random.Range(1,6) picks message variants 1 to 5.
					DateTime timeNotification1 = timeNow.AddSeconds(SettingManager.instance.getGiftDelaySec());
					DateTime timeNotification2 = timeNotification1.AddDays(1);
					DateTime timeNotification3 = timeNotification2.AddDays(3);
					DateTime timeNotification4 = timeNotification3.AddDays(7);

					string message1 = LocaleManager.getString("reminder_free_gift_"+UnityEngine.Random.Range(1,6));
					string message2 = LocaleManager.getString("reminder_return_"+UnityEngine.Random.Range(1,6));
					string message3 = LocaleManager.getString("reminder_return_"+UnityEngine.Random.Range(1,6));
					string message4 = LocaleManager.getString("reminder_return_"+UnityEngine.Random.Range(1,6));

					if(SettingManager.instance.getGiftDelaySec()>0) {
						LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", message1, timeNotification1, 1);
					}
					LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", message2, timeNotification2, 2);
					LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", message3, timeNotification3, 3);
					LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", message4, timeNotification4, 4);
				}

				SettingManager.instance.flush();
				SpareManager.instance.flush();
			} else {
				LocalNotificationDecorator.instance.cancelNotifications();
			}
		}

		/// <summary>
		/// Subscriptions added here are undone in OnDisable, so a disabled object receives no ad or
		/// purchase callbacks.
		/// </summary>
		public void OnEnable() {
			AdsSonicDecorator.instance.addListeners();

			StoreKitDecorator.instance.onPurchaseEvent += onPurchaseComplete;
		}

		public void OnDisable() {
			AdsSonicDecorator.instance.removeListeners();

			StoreKitDecorator.instance.onPurchaseEvent -= onPurchaseComplete;
		}

		/// <summary>
		/// Saves the settings and spare data again when the scene object is destroyed.
		/// </summary>
		public void OnDestroy() {
			SettingManager.instance.flush();
			SpareManager.instance.flush();
		}

		// Update is called once per frame
		private int _everyFrame = 3;
		/// <summary>
		/// Does nothing while paused. _everyFrame starts at 3, so the HUD block first runs on the
		/// second frame and then every fifth frame (counts 0 to 4). During a crash the speed stays
		/// frozen, tutorial runs never feed the social speed score, and the HUD distance is the
		/// player distance divided by 500.
		/// </summary>
		virtual public void Update () {
			if(Time.timeScale==0f) {
				return;
			}

			CanvasColorizer.updateColor();

			if(_everyFrame>3) {
				SocialDecorator.instance.distance = SocialDecorator.convertDistanceToScore(player.distance);

				mainMenu.instrumentPanel.cups = SettingManager.instance.cups;
				mainMenu.instrumentPanel.distance = player.distance/500f;

				if(player.state!="crash") {
					mainMenu.instrumentPanel.speed = player.speedScore;

					if(!SettingManager.instance.tutorialEnabled) {
						SocialDecorator.instance.speed = SocialDecorator.convertSpeedToScore(player.speedScore);
					}
				}
				updateOrientation();

				_everyFrame = 0;
			} else {
				_everyFrame++;
			}
		}
	}

	/// <summary>
	/// One spare grant, with the item name and the amount, kept for the end-of-race analytics
	/// report.
	/// </summary>
	class SpareData {
		public string name;
		public int amount;

		public SpareData(string identifier, int amount) {
			this.name = identifier;
			this.amount = amount;
		}
	}
}
