/*
 * Assembles the whole level under one inactive root and switches it on only at the very end, so no
 * component's Awake or Start runs until the hierarchy is finished. build creates four branches in
 * turn: the game (road, car, cameras, market), the worlds, the menus and the vehicle presentation.
 * It then adds the controller and its two theme sources. buildGame returns the car's controller so
 * that menu buttons can bind to it. Every panel builder adds its component before its buttons,
 * because those buttons bind that component's methods, and later steps find earlier children again
 * by name.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using branoren;
using doodleRace;
using static Host.Build;

namespace Host
{
	/// <summary>
	/// Level 0 as the scene would hold it: the game object with the road, the car, the cameras and
	/// the market; the worlds; the menus; and the vehicle presentation. Objects are created in the
	/// order that lets each Start find what it needs, the game controller last.
	/// </summary>
	static class Level
	{
		/// <summary>
		/// Name of the single root that build creates; every object of the level sits beneath it.
		/// </summary>
		public const string ROOT = "Level";

		/// <summary>
		/// teaser picks the controller type added below and also decides whether buildMenu adds the
		/// teaser buttons, so the two choices always go together.
		/// </summary>
		public static void build(bool teaser)
		{
			// root() leaves this object inactive, so every component added anywhere beneath it
			// stays asleep until the root is activated at the end of this method.
			GameObject level = root(ROOT);

			// The controller comes first in the hierarchy, so its Awake (settings, pools) runs first.
			GameObject game = child(level, "DoodleRace");
			// The car's controller is handed back so that the menu's pause and resume buttons can
			// bind to its handler.
			PlayerController player = buildGame(game);
			buildEnvironments(child(level, "EnvironmentSettings"));
			buildMenu(child(level, "MainMenu"), player, teaser);
			buildPresentation(child(level, "VehiclePresentation"));

			// The controller is added only after every branch exists. The result is cast to
			// DoodleRace in either case, so the same theme fields are filled whichever type is
			// chosen.
			DoodleRace controller = (DoodleRace)game.AddComponent(teaser ? typeof(TeaserScenario) : typeof(DoodleRace));
			// These theme sources are created after the controller is added. They still exist
			// before any Awake runs, because the level is inactive.
			controller.mainTheme = audio(game, "MainTheme");
			controller.menuTheme = audio(game, "MenuTheme");

			// Activating the root wakes the whole hierarchy at once. Objects that were built
			// inactive, such as the closed panels, bars, portrait camera and screenshot cameras,
			// stay switched off.
			level.SetActive(true);
		}

		/// <summary>
		/// Within each group the children are created first and the group's own component is added
		/// last, so that component's object is complete before the level wakes.
		/// </summary>
		static PlayerController buildGame(GameObject game)
		{
			child(game, "Obstacles", typeof(ObstacleManager));

			GameObject items = child(game, "Items");
			// the road placed in the scene reaches as far as the car lays it ahead, so the first
			// pieces with obstacles come from the obstacle manager the settings choose
			attach(items, Prefabs.roadElement("RoadElement_start", typeof(RoadMarkedElement), 24), Vector3.zero);
			// Each step lays one 24-long piece further back and alternates the two variants
			// through i % 2 + 1. i = 1 gives RoadElement_2 at z = -24, i = 2 gives RoadElement_1
			// at z = -48, and i = 5 gives RoadElement_2 at z = -120.
			for(int i = 1; i <= 5; i++) attach(items, Prefabs.roadElement("RoadElement_" + (i % 2 + 1), typeof(RoadElement), 24), new Vector3(0, 0, -24 * i));
			// Added after all six pieces are attached, so the start piece at z = 0 and the five
			// pieces behind it are already its children.
			items.AddComponent<RoadManager>();

			GameObject playerObject = child(game, "Player");
			playerObject.tag = "Player";
			// A trigger box alone raises no trigger events. Unity also needs a rigidbody on one
			// side of the contact, and making it kinematic keeps physics from moving the car.
			box(playerObject, new Vector3(2.6f, 1.5f, 3.5f), true);
			playerObject.AddComponent<Rigidbody>().isKinematic = true;
			PlayerController player = playerObject.AddComponent<PlayerController>();
			player.engineSound = audio(playerObject, "EngineSound");
			player.transmissionDown = audio(playerObject, "TransmissionDown");
			player.oilPuddle = audio(playerObject, "OilPuddleSound");

			// The score texts float above the car's origin, at 3.25 and 3.35. Each gets its
			// children before its component.
			GameObject bonusScore = child(game, "BonusScore", new Vector3(0, 3.25f, 0));
			text(bonusScore, "Text");
			bonusScore.AddComponent<BonusScore>();

			GameObject boosterScore = child(game, "BoosterScore", new Vector3(0, 3.35f, 0));
			GameObject sensors = child(boosterScore, "Sensors");
			// The four boost names recur in the sensor panel and in the obstacle prefabs.
			foreach(string boost in new[] { "BoostRam", "BoostPortal", "BoostWeapon", "BoostExplosive" }) child(sensors, boost, typeof(Image));
			boosterScore.AddComponent<BoosterScore>();

			child(game, "Market", typeof(MarketController));

			GameObject cameras = child(game, "Cameras", new Vector3(0, 0, 14));
			// The landscape camera sits 9 up. The portrait camera sits 12 up and 4 further along
			// z, and it starts inactive, so only one of them is live at first.
			GameObject landscape = child(cameras, "LandscapeCamera", new Vector3(0, 9, 0), typeof(Camera), typeof(NoiseAndScratches), typeof(SepiaTone));
			GameObject portrait = inactive(child(cameras, "PortraitCamera", new Vector3(0, 12, 4), typeof(Camera), typeof(NoiseAndScratches), typeof(SepiaTone)));
			foreach(GameObject camera in new[] { landscape, portrait }) {
				camera.tag = "MainCamera";
				// LookRotation(0, -0.45, -1) points each camera along -z, toward the road laid
				// behind the start, and tilts it down by about 24 degrees (atan 0.45).
				camera.transform.localRotation = Quaternion.LookRotation(new Vector3(0, -0.45f, -1), Vector3.up);
				// Both image effects exist on each camera but start switched off.
				camera.GetComponent<NoiseAndScratches>().enabled = false;
				camera.GetComponent<SepiaTone>().enabled = false;
			}

			GameObject sounds = child(cameras, "Sounds");
			// Nine sound sources are created under Sounds before SoundManager is added to it.
			foreach(string sound in new[] { "BonusPlatinumAdd", "SharePreview", "GiftOpen", "BoostExplosive", "BoostPortal", "BoostRam", "BoostWeapon", "ButtonClick", "ButtonClickDisabled" }) audio(sounds, sound);
			sounds.AddComponent<SoundManager>();

			GameObject composer = child(cameras, "ShareImageComposer");
			child(composer, "TitlePanel");
			// Nested three deep: VehiclePanel, then ContentLayout, then a Text.
			text(child(child(composer, "VehiclePanel"), "ContentLayout"), "Text");
			GameObject composerCanvas = child(composer, "ComposerCanvas", typeof(Canvas));
			child(composerCanvas, "Leaderboard");
			child(composerCanvas, "Presentation");
			child(composerCanvas, "Image", typeof(Image));
			child(composer, "ComposerCamera", typeof(Camera));
			composer.AddComponent<ShareImageComposer>();

			// Three cameras spaced 4 apart along x: i = 1 sits at x = -4, i = 2 at 0 and i = 3 at
			// 4. All are 3 up and 6 back, and each starts inactive.
			for(int i = 1; i <= 3; i++) inactive(child(cameras, "ScreenShot_" + i, new Vector3(i * 4 - 8, 3, -6), typeof(Camera)));

			// Three controllers share the Cameras object. They are added only after all of its
			// children, including the composer and the screenshot cameras.
			cameras.AddComponent<CameraController>();
			cameras.AddComponent<PaparazzoController>();
			cameras.AddComponent<SlowMotionController>();

			child(game, "SideWall", new Vector3(-9, 0, -20), typeof(SideWallController));
			child(game, "Blueprint");

			return player;
		}

		/// <summary>
		/// One child per world, each with its two lights and its road decoration.
		/// </summary>
		static void buildEnvironments(GameObject settings)
		{
			// Each world is given its decoration name, its light colour and its main intensity.
			// The decoration names are the ones Prefabs registers under Decoration and
			// Constructor.
			world(settings, "Day", typeof(DayEnvironment), "Bush", new Color(1, 0.96f, 0.9f), 1.0f);
			world(settings, "Night", typeof(NightEnvironment), "Bush", new Color(0.5f, 0.6f, 1), 0.4f);
			GameObject autumn = world(settings, "Autumn", typeof(AutumnEnvironment), "Maple", new Color(1, 0.8f, 0.6f), 0.9f);
			// Only the autumn world gets a falling leaf, and only the ocean world gets waves.
			child(autumn, "FallingLeaf", new Vector3(-6, 6, -20), typeof(MeshRenderer), typeof(FallingLeafController));
			GameObject ocean = world(settings, "Ocean", typeof(OceanEnvironment), "Palm", new Color(0.8f, 0.95f, 1), 1.0f);
			GameObject waves = child(ocean, "Waves", new Vector3(14, -1, -40), typeof(MeshFilter), typeof(MeshRenderer));
			waves.GetComponent<MeshFilter>().sharedMesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4), new Vector3(4, 0, 4) };
			waves.AddComponent<Waves>();
			world(settings, "Cosmos", typeof(CosmosEnvironment), "Crater", new Color(0.7f, 0.7f, 0.9f), 0.6f);
			world(settings, "SilentPictures", typeof(SilentPicturesEnvironment), "Bush", new Color(0.9f, 0.85f, 0.75f), 0.8f);
			// Added after all six worlds exist as its children.
			settings.AddComponent<EnvironmentSettings>();
		}

		/// <summary>
		/// Both lights take the same colour, and the shadow light gets half the intensity. For
		/// Night, DirLight gets 0.4 and DirLightShadows gets 0.2. The ambient value is the colour
		/// times 0.5, which halves all four channels, alpha included.
		/// </summary>
		static GameObject world(GameObject settings, string name, Type type, string decoration, Color light, float intensity)
		{
			GameObject world = child(settings, name);
			foreach(string lightName in new[] { "DirLight", "DirLightShadows" }) {
				Light dirLight = child(world, lightName, typeof(Light)).GetComponent<Light>();
				dirLight.color = light;
				dirLight.intensity = lightName == "DirLight" ? intensity : intensity * 0.5f;
			}
			// Fully qualified because the file also imports System, whose Environment would make
			// the short name ambiguous. The cast requires each world type to derive from
			// doodleRace.Environment.
			doodleRace.Environment environment = (doodleRace.Environment)world.AddComponent(type);
			environment.roadDecoration = decoration;
			environment.ambientLight = light * 0.5f;
			return world;
		}

		static void buildMenu(GameObject menuObject, PlayerController player, bool teaser)
		{
			// The menu's own Canvas is added before anything else.
			menuObject.AddComponent<Canvas>();
			// MainMenu is added before any button, because each button below binds a method of
			// this instance or a lambda capturing it.
			MainMenu menu = menuObject.AddComponent<MainMenu>();
			menu.buttonClick = audio(menuObject, "ButtonClick");
			menuObject.AddComponent<StoreKitDecorator>();

			// This has the same makeup as patternMask, but with the names Background and Checker.
			GameObject background = child(menuObject, "Background", typeof(Image), typeof(CanvasColorizer));
			child(background, "Checker", typeof(Image), typeof(CheckerScroller));

			// The title and both menu bars are built inactive.
			GameObject title = inactive(child(menuObject, "TitlePanel"));
			child(title, "FirstLine", new Vector3(0, 120, 0), typeof(Image));
			child(title, "SecondLine", new Vector3(0, 40, 0), typeof(Image));
			title.AddComponent<TitlePanel>();

			GameObject startBar = inactive(child(menuObject, "StartMenuBar"));
			GameObject startLayout = child(startBar, "ContentLayout");
			// Only the start button here is accented, which gives it an Active child and an
			// ElementAccentuator.
			button(startLayout, "StartGameButton", () => menu.startGameButtonClick(true), true);
			button(startLayout, "MarketButton", () => menu.marketButtonClick(true));
			button(startLayout, "SettingsButton", menu.settingsButtonClick);
			button(startLayout, "AchievementsButton", menu.achievementsButtonClick);
			button(startLayout, "EveryPlayButton", menu.everyPlayButtonClick);
			startBar.AddComponent<StartMenuBar>();

			GameObject finishBar = inactive(child(menuObject, "FinishMenuBar"));
			GameObject finishLayout = child(finishBar, "ContentLayout");
			button(finishLayout, "StartGameButton", () => menu.startGameButtonClick(true), true);
			button(finishLayout, "MarketButton", () => menu.marketButtonClick(true));
			button(finishLayout, "SettingsButton", menu.settingsButtonClick);
			button(finishLayout, "LeaderboardButton", menu.leaderboardsButtonClick);
			// Both share buttons are built and accented, and both call the same handler.
			button(finishLayout, "ShareAndroidButton", menu.shareButtonClick, true);
			button(finishLayout, "ShareIOSButton", menu.shareButtonClick, true);
			finishBar.AddComponent<FinishMenuBar>();

			// Built with a RectTransform from the start, unlike the objects made through child().
			// It is parented with worldPositionStays false, as child() does.
			GameObject instrument = new GameObject("InstrumentPanel", typeof(RectTransform));
			instrument.transform.SetParent(menuObject.transform, false);
			text(child(instrument, "Distance"), "Text");
			GameObject speed = child(instrument, "Speed");
			text(speed, "Text");
			child(child(speed, "Icon"), "Arrow", typeof(Image));
			text(child(instrument, "Cups"), "Text");
			// The pause button here and the resume button in the pause panel both call the car's
			// same handler.
			button(instrument, "PauseButton", player.pauseButtonClick);
			instrument.AddComponent<InstrumentPanel>();

			GameObject sensor = child(menuObject, "SensorPanel");
			child(sensor, "PowerUpIcon", typeof(Image));
			// Each boost slot is an Image with an Icon image child.
			foreach(string boost in new[] { "BoostRam", "BoostPortal", "BoostWeapon", "BoostExplosive" }) child(child(sensor, boost, typeof(Image)), "Icon", typeof(Image));
			sensor.AddComponent<SensorPanel>();

			GameObject pause = inactive(child(menuObject, "PauseMenuPanel"));
			button(pause, "ResumeButton", player.pauseButtonClick);

			// panel() builds the closed shell and its ContentLayout first, and each builder then
			// finds that layout by name.
			buildMarketPanel(panel(menuObject, "MarketPanel"));
			buildSettingsPanel(panel(menuObject, "SettingsPanel"));
			buildLanguagePanel(panel(menuObject, "LanguagePanel"));

			GameObject about = panel(menuObject, "AboutPanel");
			AboutPanel aboutPanel = about.AddComponent<AboutPanel>();
			// The About panel's component must exist before its mail button, which binds one of
			// its methods.
			button(about.transform.FindChild("ContentLayout").gameObject, "MailButton", aboutPanel.mailButtonClick);

			GameObject share = panel(menuObject, "SharePanel");
			SharePanel sharePanel = share.AddComponent<SharePanel>();
			shareIcon(share.transform.FindChild("ContentLayout").gameObject, sharePanel.screenShot_1_Click);

			// The share preview is built inactive by hand rather than through panel(), so it has
			// no PatternMask, and its ContentLayout is created here.
			GameObject preview = inactive(child(menuObject, "SharePreview"));
			SharePreview sharePreview = preview.AddComponent<SharePreview>();
			shareIcon(child(preview, "ContentLayout"), sharePreview.screenShotPreviewClick);

			GameObject tutorial = panel(menuObject, "TutorialPanel");
			// The tutorial has a common state and a cup state, the latter with a FirstLine holding
			// Text and a SecondLineText.
			GameObject tutorialLayout = tutorial.transform.FindChild("ContentLayout").gameObject;
			text(child(tutorialLayout, "StateCommon"), "Text");
			GameObject stateCup = child(tutorialLayout, "StateCup");
			text(child(stateCup, "FirstLine"), "Text");
			text(stateCup, "SecondLineText");
			tutorial.AddComponent<TutorialPanel>();

			GameObject tutorialInput = inactive(child(menuObject, "TutorialInput"));
			child(tutorialInput, "LeftButtonArea", typeof(Image));
			child(tutorialInput, "RightButtonArea", typeof(Image));
			tutorialInput.AddComponent<TutorialInput>();

			// The notification bars get their own builder.
			buildNotifications(child(menuObject, "Notifications"));

			if(teaser) {
				GameObject teaserPanel = child(menuObject, "TeaserPanel");
				// The controller does not exist yet at this point, because it is added after
				// buildMenu returns. Each lambda therefore reads DoodleRace.instance only when
				// clicked and casts it to TeaserScenario then.
				button(teaserPanel, "SlowDownButton", () => ((TeaserScenario)DoodleRace.instance).slowDownButtonClick());
				button(teaserPanel, "BonusButton", () => ((TeaserScenario)DoodleRace.instance).bonusButtonClick());
				button(teaserPanel, "OilPuddleButton", () => ((TeaserScenario)DoodleRace.instance).oilPuddleButtonClick());
				button(teaserPanel, "CrashButton", () => ((TeaserScenario)DoodleRace.instance).crashButtonClick());
			}
		}

		/// <summary>
		/// A closed panel with its own "PatternMask" and an empty "ContentLayout".
		/// </summary>
		static GameObject panel(GameObject parent, string name)
		{
			// Every panel starts closed and gets a PatternMask and an empty ContentLayout that its
			// builder fills.
			GameObject panel = inactive(child(parent, name));
			patternMask(panel);
			child(panel, "ContentLayout");
			return panel;
		}

		static void buildMarketPanel(GameObject market)
		{
			// The component comes first so its handlers can be bound.
			MarketPanel marketPanel = market.AddComponent<MarketPanel>();
			GameObject layout = market.transform.FindChild("ContentLayout").gameObject;
			button(layout, "PanelButton", marketPanel.panelClick);

			GameObject infoLine = child(layout, "InfoLine");
			text(infoLine, "Text");
			infoLine.AddComponent<InfoLine>();

			GameObject descLine = child(layout, "DescriptionLine");
			GameObject buttonLabel = child(descLine, "ButtonLabel");
			text(buttonLabel, "Text");
			GameObject buttons = child(buttonLabel, "Buttons");
			// Back, Buy and Start, as well as the single Button below, all call the same handler.
			foreach(string name in new[] { "BackButton", "BuyButton", "StartButton" }) button(buttons, name, marketPanel.descButtonClick);
			button(descLine, "Button", marketPanel.descButtonClick);
			text(descLine, "Label");
			descLine.AddComponent<DescriptionLine>();
		}

		static void buildSettingsPanel(GameObject settings)
		{
			SettingsPanel settingsPanel = settings.AddComponent<SettingsPanel>();
			// Each snapshot is a fresh object that carries only a name.
			settingsPanel.soundAndMusic = new AudioMixerSnapshot() { name = "SoundAndMusic" };
			settingsPanel.soundOnly = new AudioMixerSnapshot() { name = "SoundOnly" };
			settingsPanel.musicOnly = new AudioMixerSnapshot() { name = "MusicOnly" };
			settingsPanel.silence = new AudioMixerSnapshot() { name = "Silence" };

			GameObject layout = settings.transform.FindChild("ContentLayout").gameObject;
			GameObject firstRow = child(layout, "FirstRow");
			button(firstRow, "LanguageButton", settingsPanel.languageButtonClick);
			button(firstRow, "RestoreButton", settingsPanel.restoreButtonClick);
			button(firstRow, "PushButton", settingsPanel.pushButtonClick);
			button(firstRow, "AboutButton", settingsPanel.aboutButtonClick);
			button(firstRow, "MetricButton", settingsPanel.metricButtonClick);

			GameObject secondRow = child(layout, "SecondRow");
			// Build.toggle drops the toggle's new value, so these handlers take no argument.
			toggle(secondRow, "SoundToggleButton", settingsPanel.soundButtonClick);
			toggle(secondRow, "MusicToggleButton", settingsPanel.musicButtonClick);
			toggle(secondRow, "FxToggleButton", settingsPanel.fxButtonClick);
			toggle(secondRow, "TutorialToggleButton", settingsPanel.tutorialButtonClick);
			toggle(secondRow, "BatteryToggleButton", settingsPanel.batteryButtonClick);

			GameObject infoLine = child(layout, "InfoLine");
			text(infoLine, "Text");
			infoLine.AddComponent<InfoLine>();
		}

		static void buildLanguagePanel(GameObject language)
		{
			// The language buttons are laid out in two rows of four.
			LanguagePanel languagePanel = language.AddComponent<LanguagePanel>();
			GameObject layout = language.transform.FindChild("ContentLayout").gameObject;
			GameObject firstRow = child(layout, "FirstRow");
			button(firstRow, "UsEnglishButton", languagePanel.usEnglishButtonClick);
			button(firstRow, "EnglishButton", languagePanel.englishButtonClick);
			button(firstRow, "GermanButton", languagePanel.germanButtonClick);
			button(firstRow, "FrenchButton", languagePanel.frenchButtonClick);
			GameObject secondRow = child(layout, "SecondRow");
			button(secondRow, "ItalianButton", languagePanel.italianButtonClick);
			button(secondRow, "RussianButton", languagePanel.russianButtonClick);
			button(secondRow, "UkrainianButton", languagePanel.ukrainianButtonClick);
			button(secondRow, "ChineseButton", languagePanel.chineseButtonClick);
		}

		/// <summary>
		/// The screenshot icon of the share panel and the share preview.
		/// </summary>
		static void shareIcon(GameObject layout, UnityEngine.Events.UnityAction onClick)
		{
			// The same icon layout serves both the share panel and the share preview, each bound
			// to its own click handler.
			GameObject icon = child(layout, "Icon_1", typeof(Image), typeof(Button));
			icon.GetComponent<Button>().onClick.AddListener(onClick);
			text(icon, "Text");
			text(icon, "DescText");
			child(icon, "RawImage", typeof(RawImage));
			icon.AddComponent<ShareItemRenderer>();
		}

		/// <summary>
		/// The notification bars: free cups, rate us, rewarded ad, quest and vehicle lottery.
		/// </summary>
		static void buildNotifications(GameObject notifications)
		{
			// The free cups bar and the vehicle lottery bar share one two-state layout, a delay
			// state and a ready state. The rate us, earn cups and quest bars each build their own
			// layout.
			GameObject freeCups = panel(notifications, "FreeCupsLine");
			FreeCupsBar freeCupsBar = freeCups.AddComponent<FreeCupsBar>();
			stateDelay(freeCups);
			stateReady(freeCups, freeCupsBar.yesButtonClick);

			GameObject rateUs = panel(notifications, "RateUsLine");
			RateUsBar rateUsBar = rateUs.AddComponent<RateUsBar>();
			GameObject rateUsLayout = rateUs.transform.FindChild("ContentLayout").gameObject;
			text(rateUsLayout, "Text");
			button(rateUsLayout, "YesButton", rateUsBar.yesButtonClick);

			// The earned state has no button, only an amount and a text.
			GameObject earnCups = panel(notifications, "EarnCupstLine");
			EarnCupsBar earnCupsBar = earnCups.AddComponent<EarnCupsBar>();
			GameObject earnLayout = earnCups.transform.FindChild("ContentLayout").gameObject;
			GameObject stateEarn = child(earnLayout, "StateEarn");
			text(stateEarn, "Text");
			button(stateEarn, "YesButton", earnCupsBar.yesButtonClick);
			GameObject stateEarned = child(earnLayout, "StateEarned");
			text(stateEarned, "AmountText");
			text(stateEarned, "Text");

			GameObject quest = panel(notifications, "QuestLine");
			QuestBar questBar = quest.AddComponent<QuestBar>();
			GameObject questLayout = quest.transform.FindChild("ContentLayout").gameObject;
			text(questLayout, "Text");
			// The quest bar is the only notification with an accented button.
			button(questLayout, "YesButton", questBar.yesButtonClick, true);

			GameObject winVehicle = panel(notifications, "WinVehicleLine");
			WinVehicleBar winVehicleBar = winVehicle.AddComponent<WinVehicleBar>();
			stateDelay(winVehicle);
			stateReady(winVehicle, winVehicleBar.yesButtonClick);

			// Added after all five bars exist.
			notifications.AddComponent<Notifications>();
		}

		/// <summary>
		/// Relies on the bar having been built by panel(), since it looks up ContentLayout by name.
		/// </summary>
		static void stateDelay(GameObject bar)
		{
			GameObject state = child(bar.transform.FindChild("ContentLayout").gameObject, "StateDelay");
			text(state, "AmountText");
			text(state, "Text");
		}

		static void stateReady(GameObject bar, UnityEngine.Events.UnityAction onClick)
		{
			GameObject state = child(bar.transform.FindChild("ContentLayout").gameObject, "StateReady");
			text(state, "Text");
			button(state, "YesButton", onClick);
		}

		/// <summary>
		/// The showcase where a won vehicle has its picture taken: cameras, their decorations, a
		/// road piece and the stand with the default vehicle.
		/// </summary>
		static void buildPresentation(GameObject presentation)
		{
			// The showcase sits 100 below the level's origin.
			presentation.transform.localPosition = new Vector3(0, -100, 0);
			GameObject cameras = child(presentation, "Cameras");
			GameObject decorations = child(presentation, "Decorations");
			for(int i = 1; i <= 2; i++) {
				// The cameras sit at (-5, 2, -6) and (5, 2, -6). Each looks along the negative of
				// its own position, so both aim exactly at the showcase's origin.
				GameObject camera = child(cameras, "Camera_" + i, new Vector3(i == 1 ? -5 : 5, 2, -6), typeof(Camera));
				camera.transform.localRotation = Quaternion.LookRotation(new Vector3(i == 1 ? 5 : -5, -2, 6), Vector3.up);
				child(decorations, "Camera_" + i, typeof(MeshRenderer));
			}
			// This is a separate road piece from those in the game branch.
			attach(child(presentation, "Items"), Prefabs.roadElement("RoadElement_1", typeof(RoadElement), 24), Vector3.zero);
			// FormulaOne is raised 0.3, the same clearance that buildVehicle gives every vehicle.
			attach(child(presentation, "Player"), Prefabs.buildVehicle("FormulaOne"), new Vector3(0, 0.3f, 0));
			presentation.AddComponent<VehiclePresentation>();
		}
	}
}
