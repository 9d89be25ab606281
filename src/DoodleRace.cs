/*
 * Runs one race scene as a singleton that the other scripts reach through DoodleRace.instance.
 * Awake registers the instance and fills the object pool. Start picks between gameplay and the
 * main menu, wires event listeners and starts the menus. Components are found lazily by child or
 * sibling name and cached. Game over follows a chain: player "gameOver" event, slow motion and
 * screenshot, a delay timer, then the finish menu, statistics, quests and analytics. Update
 * throttles the UI and score work to one frame in six.
 */
using UnityEngine;
using System;
using System.Linq;

namespace doodleRace {
	// game controller
	public class DoodleRace : MonoBehaviour {
		// public
		public AudioSource mainTheme;
		public AudioSource menuTheme;

		// properties
		private static DoodleRace _instance = null;
		/// <summary>
		/// Throws instead of returning null, so any access before Awake has run fails loudly.
		/// </summary>
		public static DoodleRace instance {
			get {
				if(_instance != null) return _instance;
				throw new UnityException("DoodleRace instance is not initialized.");
			}
		}

		// private
		private ObstacleManager _obstacleManager;
		private RoadManager _roadManager;
		private PlayerController _player;

		private BonusScore _bonusScore;
		private BoosterScore _boosterScore;

		private MarketController _market;

		private EnvironmentSettings _environment;
		
		private CameraController _mainCamera;
		private SoundManager _soundManager;
		private SideWallController _sideWall;
		private PaparazzoController _paparazzo;
		private ShareImageComposer _imageComposer;
		private SlowMotionController _slowMotion;
		
		private MainMenu _mainMenu;
		private branoren.StoreKitDecorator _storeKit;
		private VehiclePresentation _vehiclePresentation;

		/// <summary>
		/// Cups collected in this scene only. At game over this count goes to analytics, while the
		/// persisted total lives in SettingManager.
		/// </summary>
		private int sessionCups = 0;

		/// <summary>
		/// Time scale to restore on unpause. It is captured at the end of Start, when it has just
		/// been set to 1.
		/// </summary>
		private float _timeScale = 1;

		private ScreenOrientation _orientation;
		/// <summary>
		/// Frame counter for the throttled work in Update. Starting at 3 makes the first throttled
		/// pass run on the third updated frame rather than the sixth.
		/// </summary>
		private int _everyFrame = 3;

		// properties
		public ObstacleManager obstacleManager {
			// Each component accessor looks up its object by name only on first use and then
			// caches it. The named objects must exist under this transform, or under its parent
			// for environment, mainMenu, storeKit and vehiclePresentation.
			get {
				if(_obstacleManager == null) _obstacleManager = this.transform.FindChild("Obstacles").GetComponent<ObstacleManager>();
				return _obstacleManager;
			}
		}

		public RoadManager roadManager {
			get {
				if(_roadManager == null) _roadManager = this.transform.FindChild("Items").GetComponent<RoadManager>();
				return _roadManager;
			}
		}

		public PlayerController player {
			get {
				if(_player == null) _player = this.transform.FindChild("Player").GetComponent<PlayerController>();
				return _player;
			}
		}
		protected BonusScore bonusScore {
			get {
				if(_bonusScore == null) _bonusScore = this.transform.FindChild("BonusScore").GetComponent<BonusScore>();
				return _bonusScore;
			}
		}
		protected BoosterScore boosterScore {
			get {
				if(_boosterScore == null) _boosterScore = this.transform.FindChild("BoosterScore").GetComponent<BoosterScore>();
				return _boosterScore;
			}
		}

		public MarketController market {
			get {
				if(_market == null) _market = this.transform.FindChild("Market").GetComponent<MarketController>();
				return _market;
			}
		}
		
		public EnvironmentSettings environment {
			get {
				if(_environment == null) _environment = this.transform.parent.FindChild("EnvironmentSettings").GetComponent<EnvironmentSettings>();
				return _environment;
			}
		}

		public CameraController mainCamera {
			get {
				if(_mainCamera == null) _mainCamera = this.transform.FindChild("Cameras").GetComponent<CameraController>();
				return _mainCamera;
			}
		}

		public SoundManager soundManager {
			get {
				// Sounds is a child of Cameras. paparazzo and slowMotion sit on the Cameras object
				// itself.
				if(_soundManager == null) _soundManager = this.transform.FindChild("Cameras").FindChild("Sounds").GetComponent<SoundManager>();
				return _soundManager;
			}
		}
		public SideWallController sideWall {
			get {
				if(_sideWall == null) _sideWall = this.transform.FindChild("SideWall").GetComponent<SideWallController>();
				return _sideWall;
			}
		}

		public PaparazzoController paparazzo {
			get {
				if(_paparazzo == null) _paparazzo = this.transform.FindChild("Cameras").GetComponent<PaparazzoController>();
				return _paparazzo;
			}
		}

		public ShareImageComposer imageComposer {
			get {
				if(_imageComposer == null) {
					Transform transformCameras = this.transform.FindChild("Cameras");
					_imageComposer = transformCameras.FindChild("ShareImageComposer").GetComponent<ShareImageComposer>();
				}
				return _imageComposer;
			}
		}

		public SlowMotionController slowMotion {
			get {
				if(_slowMotion == null) _slowMotion = this.transform.FindChild("Cameras").GetComponent<SlowMotionController>();
				return _slowMotion;
			}
		}
		
		public MainMenu mainMenu {
			get {
				if(_mainMenu == null) _mainMenu = this.transform.parent.FindChild("MainMenu").GetComponent<MainMenu>();
				return _mainMenu;
			}
		}
		public branoren.StoreKitDecorator storeKit {
			get {
				// The store component sits on the same MainMenu object that mainMenu resolves.
				if(_storeKit == null) _storeKit = this.transform.parent.FindChild("MainMenu").GetComponent<branoren.StoreKitDecorator>();
				return _storeKit;
			}
		}
		public VehiclePresentation vehiclePresentation {
			get {
				if(_vehiclePresentation == null) _vehiclePresentation = this.transform.parent.FindChild("VehiclePresentation").GetComponent<VehiclePresentation>();
				return _vehiclePresentation;
			}
		}

		public bool pauseGame {
			// Paused means the global time scale is exactly zero, so anything else that sets
			// Time.timeScale to 0 also counts as paused.
			get { return Time.timeScale == 0; }
			set {
				// Pause requests are ignored while the player is under automatic control (menus,
				// after game over) or crashed. Audio pausing follows the same value.
				if(!player.isAutomatic && player.state != "crash") {
					if(value) {
						Time.timeScale = 0;
						mainMenu.showPauseMenu();
					} else {
						Time.timeScale = this._timeScale;
						mainMenu.hidePauseMenu();
					}
					AudioListener.pause = value;
				}
			}
		}

		public void addCups(int count, Vector3 position) {
			// One pickup updates three places: the persisted total, the session count and the
			// on-screen bonus popup at the world position.
			SettingManager.instance.cups += count;

			this.sessionCups += count;

			this.bonusScore.addCups(count, position);
		}
		public void addBooster(string name, Vector3 position) {
			player.chargeBooster();
			boosterScore.addBooster(name, position);
		}
		public void unchargeBooster() {
			player.unchargeBooster();
			// Clears the boost indicator on the sensor panel so it matches the player's uncharged
			// state.
			mainMenu.sensorPanel.setBoost(false);
		}

		// event handlers
		private void onGameOver(branoren.CustomEvent customEvent) {
			// Slow motion plays at the end of every tutorial run, and otherwise only when distance
			// or speed beats the stored top score.
			if(SettingManager.instance.tutorialEnabled) {
				if(mainMenu.tutorialInput.isOpened) mainMenu.tutorialInput.hide();
				if(mainMenu.tutorialPanel.isOpened) mainMenu.tutorialPanel.close();

				slowMotion.activate();

			} else if(SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop || SocialDecorator.instance.speed > SocialDecorator.instance.speedTop) {
				slowMotion.activate();
			}

			// A new speed record triggers no paparazzo screenshot here. A distance record takes a
			// Distance-type screenshot with 0.25, and any other run a Common one with 0.75.
			if(SocialDecorator.instance.speed > SocialDecorator.instance.speedTop) {

			} else if(SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop) {
				paparazzo.activate(0.25f, ScreenshotData.Type.Distance);

			} else {
				paparazzo.activate(0.75f, ScreenshotData.Type.Common);
			}

			mainMenu.instrumentPanel.pauseButton.SetActive(false);

			// show menu delay
			branoren.Timer delayTimer = new branoren.Timer(3000, 1);
			// The completion handler removes this listener through the event target, so the timer
			// holds no handler afterwards.
			delayTimer.addEventListener("timerComplete", onGameOverTimerComplete);
			delayTimer.start();
		}
		private void onGameOverTimerComplete(branoren.CustomEvent customEvent) {
			branoren.Timer delayTimer = customEvent.target as branoren.Timer;
			delayTimer.removeEventListener("timerComplete", onGameOverTimerComplete);

			// quest progress
			SettingManager.instance.questTrigger(player);
			mainMenu.showFinishMenu(SettingManager.instance.tutorialEnabled);
			if(SettingManager.instance.tutorialEnabled) {
				// The tutorial message depends on whether the player collided: "tutorial_lose" if
				// so, otherwise "tutorial_crash".
				if(player.isCollisioned) {
					mainMenu.tutorialPanel.gameOver("tutorial_lose");
				} else {
					mainMenu.tutorialPanel.gameOver("tutorial_crash");
				}
				
				SettingManager.instance.tutorialEnabled = false;

			} else {
				// statistics
				SettingManager.instance.gameSessionOverall ++;
				// Both counters are bumped before the quest check and the finishGame report, so
				// those see the updated overall count.
				SettingManager.instance.gameSessionCount ++;
				
				// high score report
				if(SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop || SocialDecorator.instance.speed > SocialDecorator.instance.speedTop) {
					if(SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop) SocialDecorator.instance.reportDistance();
					if(SocialDecorator.instance.speed > SocialDecorator.instance.speedTop) SocialDecorator.instance.reportSpeed();
				}

				// new quest receive
				float chance = UnityEngine.Random.value;
				// A new quest is offered only when none is active, more than 10 sessions have been
				// played overall, and a roll under 0.35 (about a 35% chance) succeeds. Its type
				// name is the vehicle name plus "Quest", for example "FormulaOne" becomes
				// "FormulaOneQuest".
				if(SettingManager.instance.quest == null && SettingManager.instance.gameSessionOverall > 10 && chance < 0.35f) {
					SettingManager.instance.quest = QuestFactory.create(SettingManager.instance.vehicle + "Quest");
					AnalyticsDecorator.instance.questStart(SettingManager.instance.quest.name);
				}
			}

			// track event
			if(sessionCups > 0) AnalyticsDecorator.instance.sourceCups("Gameplay", sessionCups);
			AnalyticsDecorator.instance.finishGame(SettingManager.instance.gameSessionOverall, mainMenu.instrumentPanel.speed, mainMenu.instrumentPanel.distance);

			// Returning control to autopilot also makes the pauseGame setter ignore further pause
			// requests.
			player.isAutomatic = true;
		}

		private void onMarketChange(branoren.CustomEvent customEvent) {
			// change player skin
			string name = (string)customEvent.data;
			SettingManager.instance.vehicle = name;

			if(player.state != "crash") {
				// Each vehicle needs three pooled prefabs: the base name, name+"Particle" and
				// name+"Rigid". Each is loaded once from Resources on first use, for example
				// "Vehicles/FormulaOneRigid".
				if(!branoren.ObjectPool.hasInstance(name)) branoren.ObjectPool.poolInstanceFromResourses("Vehicles/" + name, 1);
				if(!branoren.ObjectPool.hasInstance(name + "Particle")) branoren.ObjectPool.poolInstanceFromResourses("Vehicles/" + name + "Particle", 1);
				if(!branoren.ObjectPool.hasInstance(name + "Rigid")) branoren.ObjectPool.poolInstanceFromResourses("Vehicles/" + name + "Rigid", 1);

				GameObject vehicleInstance = branoren.ObjectPool.getInstance(name);
				GameObject vehicleParticleInstance = branoren.ObjectPool.getInstance(name + "Particle");
				GameObject vehicleRigidInstance = branoren.ObjectPool.getInstance(name + "Rigid");
				VehicleBase vehicleComponent = vehicleInstance.GetComponent<VehicleBase>();

				player.vehicle = vehicleInstance.transform;
				player.vehicleParticle = vehicleParticleInstance.transform;
				player.vehicleRigid = vehicleRigidInstance.transform;
				// Resetting the state to "indefinite" lets the player controller pick up the newly
				// assigned vehicle transforms.
				player.state = "indefinite";

				// Keeps the sensor panel's boost type in step with any booster the player already
				// holds across the vehicle swap.
				if(player.booster != null) {
					mainMenu.sensorPanel.setBoostType(player.booster.boostName);
				} else {
					mainMenu.sensorPanel.resetBoostType();
				}

				// The road environment follows the vehicle, using the name of the vehicle's
				// environment value.
				environment.activate(vehicleComponent.environment.ToString(), roadManager.transform);
			}
		}

		// - pause
		private void onPauseGame(branoren.CustomEvent customEvent) {
			// The click sound plays even when the pauseGame setter ignores the toggle.
			mainMenu.buttonClick.Play();
			this.pauseGame = !this.pauseGame;
		}

		// - fade
		private void onScreenFadeComplete(branoren.CustomEvent customEvent) {
			// The listener is one-shot: it is removed first so later fades on the shared overlay
			// do not reopen the start menu.
			branoren.ScreenOverlay.instance.removeEventListener("complete", onScreenFadeComplete);
			
			this.mainMenu.showStartMenu(SettingManager.instance.tutorialEnabled);
		}

		// service methods
		public void updateLocale() {
			roadManager.updateLocale();
			mainMenu.notifications.updateLocale();
			mainMenu.instrumentPanel.updateLocale();
		}

		private void updateOrientation() {
			// On phones, components are notified only when the device orientation actually
			// changes. Elsewhere the orientation comes from the window aspect and is pushed on
			// every call, with a square window counting as portrait.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if(_orientation != Screen.orientation) {
					_orientation = Screen.orientation;
					mainCamera.changeOrientation(_orientation);
					market.changeOrientation(_orientation);
					player.changeOrientation(_orientation);
				}

			} else {
				if(Screen.width > Screen.height) _orientation = ScreenOrientation.LandscapeLeft;
				else _orientation = ScreenOrientation.Portrait;

				mainCamera.changeOrientation(_orientation);
				market.changeOrientation(_orientation);
				player.changeOrientation(_orientation);
			}
		}
	
		// Unity Engine
		public void Awake() {
			// Only one instance may exist at a time. A second Awake throws, and Start and the
			// accessors rely on this one.
			if(_instance != null) throw new UnityException("DoodleRace instance is already initialized.");
			_instance = this;

			// set app defaults
			if(!SettingManager.instance.isInitialized) {
				SettingManager.instance.init("1.0.6");

				Console.trace("Out of Brakes v" + SettingManager.instance.version);

				branoren.LocaleManager.locale = SettingManager.instance.locale;
			}

			// prepare object pool
			branoren.ObjectPool.poolInstanceFromResourses("Vehicles/FormulaOne",	1);
			branoren.ObjectPool.poolInstanceFromResourses("Vehicles/FormulaOneRigid", 1);

			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BonusGold", 2);
			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BonusPlatinum", 2);

			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BoostRam", 2);
			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BoostPortal", 2);
			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BoostWeapon", 2);
			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/BoostExplosive", 2);
			branoren.ObjectPool.poolInstanceFromResourses("Obstacles/PowerUp", 2);

			branoren.ObjectPool.poolInstanceFromResourses("ObstacleBarrier", 4);
			branoren.ObjectPool.poolInstanceFromResourses("ObstacleConcrete", 8);
			branoren.ObjectPool.poolInstanceFromResourses("ObstacleReduction", 8);
			branoren.ObjectPool.poolInstanceFromResourses("OilPuddle", 4);
			
			branoren.ObjectPool.poolInstanceFromResourses("Decoration/Bush_1", 32);
			branoren.ObjectPool.poolInstanceFromResourses("Decoration/Bush_2", 8);
			branoren.ObjectPool.poolInstanceFromResourses("Decoration/Bush_3", 8);
			branoren.ObjectPool.poolInstanceFromResourses("Decoration/Bush_4", 8);
			branoren.ObjectPool.poolInstanceFromResourses("Decoration/Bush_5", 8);

			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_1", 6);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_2", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_1", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_2", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_avenue_3", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_cross", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_railway", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_lap", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_record", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_start", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_stadium_1", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/RoadElement_stadium_2", 1);
			branoren.ObjectPool.poolInstanceFromResourses("Constructor/UtilityPole", 4);

			// - gift boxes
			for(int i = 1; i < 13; i ++) {
				branoren.ObjectPool.poolInstanceFromResourses("Market/GiftBox_" + i, 1);
			}
			branoren.ObjectPool.poolInstanceFromResourses("Pedestrians/BabyCarAvatar", 2);

			branoren.ObjectPool.poolInstanceFromResourses("SideWall/SignArrow", 9);
			branoren.ObjectPool.poolInstanceFromResourses("SideWall/SignCross", 9);
			branoren.ObjectPool.poolInstanceFromResourses("SideWall/SignSlash", 9);
			branoren.ObjectPool.poolInstanceFromResourses("SideWall/Reminder", 1);
			branoren.ObjectPool.poolInstanceFromResourses("SideWall/AdOutOfBrakes", 1);
		}

		public virtual void Start () {
			// Audio starts muted, and Time settings are reset because a previous scene may have
			// left them paused.
			AudioListener.volume = 0;
			Application.targetFrameRate = 60;
			Time.timeScale = 1;
			// Physics runs at 30 steps per second while rendering targets 60 frames per second.
			Time.fixedDeltaTime = 1f / 30f;

			// init state
			if(SettingManager.instance.isGamePlaying) {
				branoren.ScreenOverlay.instance.fadeOut(0.5f, 0, true);

				player.isAutomatic = false;

				mainMenu.instrumentPanel.pauseButton.SetActive(true);
				mainMenu.showGameMenu(true);
				mainTheme.Play();

				AnalyticsDecorator.instance.startGame(SettingManager.instance.gameSessionOverall, "Race");

			} else {
				branoren.ScreenOverlay.instance.addEventListener("complete", onScreenFadeComplete);
				branoren.ScreenOverlay.instance.fadeOut(0.5f, 4.5f, true);

				// - canvas
				CanvasColorizer.color = UnityEngine.Random.value * 360;
				CheckerScroller.speed = -UnityEngine.Random.Range(10f, 30f);

				mainMenu.instrumentPanel.pauseButton.SetActive(false);
				player.isAutomatic = true;
				menuTheme.Play();

				// system services
				AdsDecorator.instance.init();
				LocalNotificationDecorator.instance.cancelNotifications();
				SocialDecorator.instance.authenticate();

				// service analytics
				AnalyticsDecorator.instance.startGame(SettingManager.instance.gameSessionOverall, "Menu");
			}

			// init in-app purchases dictionary
			string[] productIdentifiers = market.getInAppStoreIdentifiers();
			storeKit.requestProductData(productIdentifiers);

			// In the Unity editor a second immediate fade is issued on top of the one chosen
			// above.
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
				branoren.ScreenOverlay.instance.fadeOut(0.5f, 0, true);
			}

			// meta data
			this.mainMenu.instrumentPanel.cupsThreshold = SettingManager.instance.cups;
			this.mainMenu.instrumentPanel.cups = SettingManager.instance.cups;

			this.mainMenu.settingsPanel.applyState();

			// Captured after Time.timeScale was set to 1 above, so unpausing restores 1.
			this._timeScale = Time.timeScale;

			// clear blueprint
			Transform transformBlueprint = transform.FindChild("Blueprint");
			// The loop always takes child 0 and ends only when Blueprint has no children left, so
			// it relies on poolInstance moving each child out of Blueprint.
			while(transformBlueprint.childCount > 0) {
				Transform childTransform = transformBlueprint.GetChild(0);
				branoren.ObjectPool.poolInstance(childTransform.gameObject);
			}

			// listeners
			mainMenu.addEventListener("paused", onPauseGame);
			player.addEventListener("paused", onPauseGame);
			
			player.addEventListener("gameOver", onGameOver);
			market.addEventListener("change", onMarketChange);

			// The listeners are attached before market.init, so any "change" event it raises
			// reaches onMarketChange.
			market.init(SettingManager.instance.vehicle);
			
			// add analytics
			AnalyticsDecorator.instance.playVehicle(SettingManager.instance.vehicle);
			AnalyticsDecorator.instance.playLanguage(SettingManager.instance.locale);

			// resolve views
			this.updateLocale();
			this.updateOrientation();
		}

		public void OnApplicationPause(bool pause) {
			Console.trace("OnApplicationPause(): " + pause);

			if(pause) {
				// Going to the background requests a pause, which the pauseGame setter skips in
				// menus or after a crash.
				pauseGame = true;

				if(SettingManager.instance.hasGiftReminder()) {
					DateTime localDate = DateTime.Now;
					// The reminder dates build on one another. If the gift delay is 0, the
					// "return" notifications fall 1, 4 and 11 days from now.
					DateTime dateLater = localDate.AddSeconds(SettingManager.instance.getGiftDelaySec());
					DateTime dateNextDay = dateLater.AddDays(1);
					DateTime dateAfterThreeDays = dateNextDay.AddDays(3);
					DateTime dateAfterSevenDays = dateAfterThreeDays.AddDays(7);

					string title = "Out of Brakes";
					// Random.Range with integer arguments excludes the maximum, so each message
					// key ends in 1 to 5.
					string messageFreeGift = branoren.LocaleManager.getString("reminder_free_gift_" + UnityEngine.Random.Range(1, 6));
					string messageReturn1 = branoren.LocaleManager.getString("reminder_return_" + UnityEngine.Random.Range(1, 6));
					string messageReturn2 = branoren.LocaleManager.getString("reminder_return_" + UnityEngine.Random.Range(1, 6));
					string messageReturn3 = branoren.LocaleManager.getString("reminder_return_" + UnityEngine.Random.Range(1, 6));

					// gift notification if available
					if(SettingManager.instance.getGiftDelaySec() > 0) {
						LocalNotificationDecorator.instance.scheduleNotification(title, messageFreeGift, dateLater, 1);
					}
					LocalNotificationDecorator.instance.scheduleNotification(title, messageReturn1, dateNextDay, 2);
					LocalNotificationDecorator.instance.scheduleNotification(title, messageReturn2, dateAfterThreeDays, 3);
					LocalNotificationDecorator.instance.scheduleNotification(title, messageReturn3, dateAfterSevenDays, 4);
				}
				// Settings are written out on every background transition, whether or not
				// reminders were scheduled.
				SettingManager.instance.flush();

			} else {
				// in-app fix
				if(!storeKit.canMakePayments()) {
					string[] productIdentifiers = market.getInAppStoreIdentifiers();
					Console.trace("productIdentifiers: " + String.Join(",", productIdentifiers));
					storeKit.requestProductData(productIdentifiers);
				}

				// flush notifications
				LocalNotificationDecorator.instance.cancelNotifications();
			}
		}
		
		public void OnDestroy () {
			player.removeEventListener("paused", onPauseGame);

			player.removeEventListener("gameOver", onGameOver);

			// Flushing on destroy persists cups, statistics and quest changes made in this scene.
			SettingManager.instance.flush();
		}

		public virtual void Update () {
			// All per-frame work stops while paused, including the shared canvas hue, because
			// paused means a time scale of 0.
			if(Time.timeScale == 0) return;

			// update HSV canvas image
			CanvasColorizer.updateColor();

			// simulation turn due to performance issue
			if(_everyFrame > 4) {
				// instrument panel update
				SocialDecorator.instance.distance = SocialDecorator.convertDistanceToScore(this.player.distance);

				this.mainMenu.instrumentPanel.cups = SettingManager.instance.cups;
				this.mainMenu.instrumentPanel.distance = this.player.distance / PlayerController.UNITS_PER_KM;

				// After a crash the speed readout and speed score keep their last values. During
				// the tutorial the speed score is not updated at all.
				if(this.player.state != "crash") {
					this.mainMenu.instrumentPanel.speed = this.player.speedScore;
					if(!SettingManager.instance.tutorialEnabled) {
						SocialDecorator.instance.speed = SocialDecorator.convertSpeedToScore(this.player.speedScore);
					}
				}

				// update orientation
				this.updateOrientation();

				_everyFrame = 0;
			} else {
				_everyFrame ++;
			}
		}
	}
}
