/*
 * Hub of the menu UI. Start finds each bar and panel by child name and keeps one _currentPanel,
 * which openPanel and closePanel swap. It wires open and closing events so the instrument panel
 * shrinks while a menu panel is up and grows back when it closes. Button handlers pass clicks
 * through MenuPanel.invalidateEvent, play the click sound, and then open panels or start a race.
 * The market gets extra checks: its controller's busy flag blocks switching, and a pending "close"
 * listener lets it reopen in showroom state. Awake registers the console command handler, and
 * Update handles the Escape key.
 */
namespace doodleRace
{
	using System;
	using UnityEngine;
	using branoren;
	using Console = global::Console;

	public class MainMenu : MonoBehaviourDispatcher
	{
		public AudioSource buttonClick;

		private Transform pauseMenuTransform;
		private TitlePanel _titlePanel;
		private TutorialPanel _tutorialPanel;
		private TutorialInput _tutorialInput;
		private StartMenuBar _startBar;
		private FinishMenuBar _finishBar;
		private AboutPanel _aboutPanel;
		private MarketPanel _marketPanel;
		private LanguagePanel _languagePanel;
		private InstrumentPanel _instrumentPanel;
		private SensorPanel _sensorPanel;
		private SettingsPanel _settingsPanel;
		private SharePanel _sharePanel;
		private MenuPanel _currentPanel;
		private SharePreview _sharePreview;
		private Notifications _notifications;

		public TitlePanel titlePanel { get {return _titlePanel;}}
		public TutorialPanel tutorialPanel { get {return _tutorialPanel;}}
		public TutorialInput tutorialInput { get {return _tutorialInput;}}
		public StartMenuBar startBar { get {return _startBar;}}
		public FinishMenuBar finishBar { get {return _finishBar;}}
		
		public AboutPanel aboutPanel { get {return _aboutPanel;}}
		public MarketPanel marketPanel { get {return _marketPanel;}}
		public LanguagePanel languagePanel { get {return _languagePanel;}}
		public InstrumentPanel instrumentPanel { get {return _instrumentPanel;}}
		public SensorPanel sensorPanel { get {return _sensorPanel;}}
		public SettingsPanel settingsPanel { get {return _settingsPanel;}}
		public SharePanel sharePanel { get {return _sharePanel;}}
		public SharePreview sharePreview { get {return _sharePreview;}}
		public Notifications notifications { get {return _notifications;}}

		/// <summary>
		/// Switches on the first token, so at least one element is expected. Missing or non-numeric
		/// arguments are ignored without a message.
		/// </summary>
		private void onConsoleCommandExecute(String[] commandArgs)
		{
			switch (commandArgs[0])
			{
				case "?":
					string commandList = "Console command list:"+
						"\n - ads - shows mediation test suite." +
						"\n - clear - clears console." +
						"\n - log - outputs Unity's crash logs." +
						"\n - cups 'value' - updates player's cups amount." +
						"\n - games 'value' - updates overal game sessions player had played." +
						"\n - notify 'value' - fires notification after one minute (1), or cancels it and resets app icon budge number (0)." +
						"\n - tutorial 'value' - enables (1) or disables (0) tutrial mode for next race.";
						
					Console.warning(commandList);
					break;
				case "ads":
					AdsDecorator.instance.showMediationTestSuite();
					break;
				case "clear":
					Console.instance.clear();
					break;
				case "log":
					CrashReport[] crashReports = CrashReport.reports;
					Console.trace("Crash reports:");
					// Prints each stored crash report as "[time]: text".
					foreach (CrashReport crashReport in crashReports)
					{
						Console.trace("[" + crashReport.time + "]: " + crashReport.text);
					}
					break;
				case "cups":
					if (commandArgs.Length > 1)
					{
						int val = 0;
						
						if (int.TryParse(commandArgs[1], out val))
						{
							SettingManager.instance.cups = val;
							Console.trace("Cups set to " + val + ".");
						}
					}
					break;
				case "games":
					if (commandArgs.Length > 1)
					{
						int val = 0;
						
						if (int.TryParse(commandArgs[1], out val))
						{
							SettingManager.instance.gameSessionOverall = val;
							Console.trace("Overall game sessions set to " + val + ".");
						}
					}
					break;
				case "notify":
					if (commandArgs.Length > 1)
					{
						int val = 0;
						
						if (int.TryParse(commandArgs[1], out val))
						{
							// A positive value schedules one reminder 10 seconds ahead. Its text
							// key uses a number from 1 to 5, since the int Random.Range excludes
							// 6. Zero or a negative value cancels the notifications and resets the
							// icon badge.
							if (val > 0)
							{
								DateTime now = DateTime.Now;
								DateTime fireDate = now.AddSeconds(10.0);
								
								Console.trace("Notification after 10 seconds.");
								
								int textIndex = UnityEngine.Random.Range(1, 6);
								string message = LocaleManager.getString("reminder_free_gift_" + textIndex);
								
								LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", message, fireDate);
								LocalNotificationDecorator.instance.registerNotifications();
							}
							else
							{
								LocalNotificationDecorator.instance.cancelNotifications();
								LocalNotificationDecorator.instance.resetAppIconBudgeNumber();
							}
						}
					}
					break;
				case "tutorial":
					if (commandArgs.Length > 1)
					{
						int val = 0;
						
						if (int.TryParse(commandArgs[1], out val))
						{
							// Any positive value turns tutorial mode on; zero or a negative value
							// turns it off.
							if (val > 0)
							{
								SettingManager.instance.tutorialEnabled = true;
							}
							else
							{
								SettingManager.instance.tutorialEnabled = false;
							}
						}
					}
					break;
				default:
					Console.warning("Unknown command: \"" + String.Join(" ", commandArgs) + "\"");
					break;
			}
		}

		public void Awake()
		{
			Console.DEBUG = false;
			Console.visible = false;
			FPSDisplay.DEBUG = false;
			Stats.DEBUG = false;
			// Commands typed into the console are sent to onConsoleCommandExecute from here on.
			Console.setExecuteCommandCallback(onConsoleCommandExecute);
		}

		public void Start()
		{
			Transform startMenuBarTransform = transform.FindChild("StartMenuBar");
			Transform finishMenuBarTransform = transform.FindChild("FinishMenuBar");
			_startBar = startMenuBarTransform.GetComponent<StartMenuBar>();
			_finishBar = finishMenuBarTransform.GetComponent<FinishMenuBar>();
			// Both bars start hidden; showStartMenu and showFinishMenu reveal them.
			startMenuBarTransform.gameObject.SetActive(false);
			finishMenuBarTransform.gameObject.SetActive(false);

			Transform aboutPanelTransform = transform.FindChild("AboutPanel");
			Transform marketPanelTransform = transform.FindChild("MarketPanel");
			Transform languagePanelTransform = transform.FindChild("LanguagePanel");
			Transform instrumentPanelTransform = transform.FindChild("InstrumentPanel");
			Transform sensorPanelTransform = transform.FindChild("SensorPanel");
			Transform settingsPanelTransform = transform.FindChild("SettingsPanel");
			Transform sharePanelTransform = transform.FindChild("SharePanel");
			Transform sharePreviewTransform = transform.FindChild("SharePreview");
			Transform titlePanelTransform = transform.FindChild("TitlePanel");
			Transform tutorialPanelTransform = transform.FindChild("TutorialPanel");
			Transform tutorialInputTransform = transform.FindChild("TutorialInput");
			Transform notificationsTransform = transform.FindChild("Notifications");
			_aboutPanel = aboutPanelTransform.GetComponent<AboutPanel>();
			_marketPanel = marketPanelTransform.GetComponent<MarketPanel>();
			_languagePanel = languagePanelTransform.GetComponent<LanguagePanel>();
			_titlePanel = titlePanelTransform.GetComponent<TitlePanel>();
			_tutorialPanel = tutorialPanelTransform.GetComponent<TutorialPanel>();
			_tutorialInput = tutorialInputTransform.GetComponent<TutorialInput>();
			_instrumentPanel = instrumentPanelTransform.GetComponent<InstrumentPanel>();
			_sensorPanel = sensorPanelTransform.GetComponent<SensorPanel>();
			_settingsPanel = settingsPanelTransform.GetComponent<SettingsPanel>();
			_sharePanel = sharePanelTransform.GetComponent<SharePanel>();
			_sharePreview = sharePreviewTransform.GetComponent<SharePreview>();
			_notifications = notificationsTransform.GetComponent<Notifications>();

			// Only these six panels report open and closing events. The title, tutorial, sensor
			// and share-preview objects never trigger the instrument panel's resize.
			_aboutPanel.addEventListener("open", onMenuPanelOpened);
			_marketPanel.addEventListener("open", onMenuPanelOpened);
			_languagePanel.addEventListener("open", onMenuPanelOpened);
			_instrumentPanel.addEventListener("open", onMenuPanelOpened);
			_settingsPanel.addEventListener("open", onMenuPanelOpened);
			_sharePanel.addEventListener("open", onMenuPanelOpened);

			_aboutPanel.addEventListener("closing", onMenuPanelClosing);
			_marketPanel.addEventListener("closing", onMenuPanelClosing);
			_languagePanel.addEventListener("closing", onMenuPanelClosing);
			_instrumentPanel.addEventListener("closing", onMenuPanelClosing);
			_settingsPanel.addEventListener("closing", onMenuPanelClosing);
			_sharePanel.addEventListener("closing", onMenuPanelClosing);

			// A change on either bar plays the click sound and closes the current panel.
			_startBar.addEventListener("change", onStageClick);
			_finishBar.addEventListener("change", onStageClick);

			sharePreviewTransform.gameObject.SetActive(false);
			tutorialPanelTransform.gameObject.SetActive(false);
			tutorialInputTransform.gameObject.SetActive(false);
			notificationsTransform.gameObject.SetActive(true);
			pauseMenuTransform = transform.FindChild("PauseMenuPanel");
		}

		private void onScreenFadeNewGameComplete(CustomEvent customEvent)
		{
			// Unsubscribes first so the handler runs once, then reloads scene index 0.
			ScreenOverlay.instance.removeEventListener("complete", onScreenFadeNewGameComplete);
			Application.LoadLevel(0);
		}

		private void onMarketPanelClosed(CustomEvent customEvent)
		{
			// Removes itself so it runs only once, then reopens the market in showroom state. This
			// completes the re-open sequence that openPanel starts.
			MarketPanel marketPanel = customEvent.target as MarketPanel;
			marketPanel.removeEventListener("close", onMarketPanelClosed);
			
			Console.trace("onMarketPanelClosed()");
			
			openPanel(marketPanel, MarketController.STATE_SHOW_ROOM, false);
		}

		public void onStageClick(CustomEvent customEvent = null)
		{
			buttonClick.Play();
			closePanel();
		}

		private void onMenuPanelClosing(CustomEvent customEvent)
		{
			// Any registered panel that starts closing restores the instrument panel's full
			// layout.
			instrumentPanel.maximize();
		}

		private void onMenuPanelOpened(CustomEvent customEvent = null)
		{
			// Direct calls with no event and events from the title panel are ignored; other panels
			// shrink the instrument panel.
			if (customEvent != null && !(customEvent.target is TitlePanel))
			{
				instrumentPanel.minimize();
			}
		}

		public void openPanel(MenuPanel panel, int state = -1, bool isPlayerRewarded = false)
		{
			// While another window is visible, the new panel opens after 0.35 s instead of at
			// once.
			float delay = 0f;

			if (hasOpenedWinow)
			{
				delay = .5f - .15f;
			}

			if (_currentPanel != null)
			{
				// While the market controller is busy, the open request is dropped and nothing
				// changes.
				if (_currentPanel is MarketPanel)
				{
					MarketController marketController = DoodleRace.instance.market;
					Console.trace("market.isBusy: " + marketController.isBusy);

					if (marketController.isBusy)
					{
						return;
					}
				}

				// Asking for the panel that is already open closes it. For a market outside
				// showroom state, a one-time "close" listener is added first; after the close,
				// onMarketPanelClosed reopens it as the showroom. The hasEventListener check keeps
				// the listener from being added twice.
				if (_currentPanel == panel)
				{
					if (_currentPanel is MarketPanel)
					{
						MarketController marketController = DoodleRace.instance.market;
						Console.trace("re-open market panel");

						if (panel is MarketPanel && marketController.state != MarketController.STATE_SHOW_ROOM)
						{
							if (!marketPanel.hasEventListener("close"))
							{
								marketPanel.addEventListener("close", onMarketPanelClosed);
							}
						}
					}

					closePanel();

					return;
				}

				closePanel();
			}

			// Closes the title, the tutorial and the notifications so that only the new panel is
			// shown.
			if (tutorialPanel.isOpened)
			{
				tutorialPanel.close();
			}

			if (titlePanel.isOpened)
			{
				titlePanel.close();
			}

			if (notifications.isVisible)
			{
				notifications.hide();
			}

			_currentPanel = panel;
			_currentPanel.open(delay);

			// Opens the market controller after the panel, with the same delay, the requested
			// state and the reward flag.
			if (_currentPanel is MarketPanel)
			{
				MarketController marketController = DoodleRace.instance.market;
				marketController.open(state, delay, isPlayerRewarded);
			}
		}

		public void closePanel()
		{
			Console.trace("closePanel()");

			if (_currentPanel == null)
			{
				return;
			}

			if (_currentPanel is MarketPanel)
			{
				MarketController marketController = DoodleRace.instance.market;

				// A busy market cannot close; _currentPanel stays set and the method returns.
				if (marketController.isBusy)
				{
					return;
				}

				marketController.close();
			}

			_currentPanel.close();
			_currentPanel = null;

			// A pending market "close" listener means the market will reopen, so the title and
			// notifications are not restored.
			if (marketPanel.hasEventListener("close"))
			{
				return;
			}

			// Restores the notifications if they are initialized. Otherwise it reopens the title
			// only when the player is automatic or crashed.
			if (notifications.isInitialized)
			{
				notifications.restore();
			}
			else if (DoodleRace.instance.player.isAutomatic || DoodleRace.instance.player.state == "crash")
			{
				titlePanel.open();
			}
		}

		public void showStartMenu(bool isTutorialMode = false)
		{
			if (titlePanel.isClosed)
			{
				titlePanel.open();
			}
			
			if (isTutorialMode)
			{
				startBar.isTutorialMode = true;
			}
			else
			{
				startBar.isTutorialMode = false;
			}

			startBar.show();
		}

		public void showGameMenu(bool relaunch)
		{
			Console.trace("showGameMenu(): " + relaunch);

			// On relaunch, the title is first put into its open state so that the close below
			// applies to it.
			if (relaunch)
			{
				titlePanel.setOpenState();
			}

			if (titlePanel.isOpened)
			{
				titlePanel.close();
			}

			closePanel();

			if (SettingManager.instance.tutorialEnabled)
			{
				// Opens the tutorial panel after a 2.5 s delay when tutorial mode is on.
				tutorialPanel.open(2.5f);
			}

			startBar.hide();
			settingsPanel.applyState(false);
		}

		public void showPauseMenu()
		{
			// The pause button and the pause menu are always toggled as opposites.
			instrumentPanel.pauseButton.SetActive(false);
			pauseMenuTransform.gameObject.SetActive(true);
		}
		
		public void hidePauseMenu()
		{
			instrumentPanel.pauseButton.SetActive(true);
			pauseMenuTransform.gameObject.SetActive(false);
		}

		private void onSharePreviewComplete(CustomEvent customEvent = null)
		{
			// Shows the finish bar after 0.7 s. When called by the preview's "complete" event, it
			// also unsubscribes and highlights the share button; a direct call skips both.
			notifications.show(false);
			finishBar.isTutorialMode = false;
			finishBar.show(.7f);
			
			if (customEvent != null)
			{
				sharePreview.removeEventListener("complete", onSharePreviewComplete);
				finishBar.accentShareButton();
			}
		}

		public void showFinishMenu(bool isTutorialMode = false)
		{
			if (!isTutorialMode)
			{
				// A share preview is shown only when a positive stored best is beaten, and
				// distance is checked first. For example, a best of 500 and a distance of 620
				// shows it; a best of 0 never does. Otherwise the finish bar is shown at once.
				if (SocialDecorator.instance.distanceTop > 0 &&
				    SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop)
				{
					sharePreview.addEventListener("complete", onSharePreviewComplete);
					sharePreview.show();
				}
				else if (SocialDecorator.instance.speedTop > 0 &&
				         SocialDecorator.instance.speed > SocialDecorator.instance.speedTop)
				{
					sharePreview.addEventListener("complete", onSharePreviewComplete);
					sharePreview.show();
				}
				else
				{
					onSharePreviewComplete();
				}
			}
			else
			{
				finishBar.isTutorialMode = true;
				finishBar.show();
			}
		}

		/// <summary>
		/// Starts game by clicking on start, restart or continue buttons.
		/// </summary>
		public void startGameButtonClick(bool isInputEvent)
		{
			// Clicks are ignored while the screen overlay is active.
			if (ScreenOverlay.instance.objectEnabled)
			{
				return;
			}

			// An input click goes on only if invalidateEvent returns true, and it plays a sound.
			// Calls from code, such as from the market, still call invalidateEvent but ignore its
			// result.
			if (isInputEvent)
			{
				if (!MenuPanel.invalidateEvent())
				{
					return;
				}

				buttonClick.Play();
			}
			else
			{
				MenuPanel.invalidateEvent();
			}

			// Does nothing unless the player is in automatic mode.
			if (!DoodleRace.instance.player.isAutomatic)
			{
				return;
			}

			// If a game has already run, the screen fades and the scene reloads through
			// onScreenFadeNewGameComplete. The first time, the race starts in place: the music is
			// switched, the pause button is shown and the menus are hidden.
			if (SettingManager.instance.isGamePlaying)
			{
				finishBar.hide();

				if (titlePanel.isClosed)
				{
					openPanel(titlePanel);
				}

				ScreenOverlay.instance.addEventListener("complete", onScreenFadeNewGameComplete);
				ScreenOverlay.instance.fadeIn(.5f, 1.35f);
			}
			else
			{
				DoodleRace.instance.player.isAutomatic = false;
				DoodleRace.instance.menuTheme.Stop();
				DoodleRace.instance.mainTheme.Play();
				instrumentPanel.pauseButton.SetActive(true);
				showGameMenu(false);

				AnalyticsDecorator.instance.startGame(SettingManager.instance.gameSessionOverall, "Race");
			}

			// Set in both branches, so every later start takes the reload path.
			SettingManager.instance.isGamePlaying = true;
		}
		
		public void achievementsButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}
			
			Console.trace("achievementsButtonClick: " + Social.Active);
			
			buttonClick.Play();
		}

		/// <summary>
		/// Opens Leaderboards controller.
		/// </summary>
		public void leaderboardsButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}
			
			Console.trace("leaderboardsButtonClick: " + Social.Active);
			
			buttonClick.Play();
			
			// Unauthenticated users are sent to authenticate; the leaderboard UI is shown only
			// once authenticated.
			if (!SocialDecorator.instance.isAuthenticated)
			{
				SocialDecorator.instance.authenticate();
			}
			else
			{
				Social.ShowLeaderboardUI();
			}

			AnalyticsDecorator.instance.leaderboardButtonClick();
		}

		public bool hasOpenedWinow
		{
			get
			{
				// True while any of these windows is open; openPanel uses it to choose its delay.
				// The title panel is not counted.
				return (notifications.isVisible || tutorialPanel.isOpened || marketPanel.isOpened ||
					sharePanel.isOpened || settingsPanel.isOpened || languagePanel.isOpened || aboutPanel.isOpened);
			}
		}

		public void marketButtonClick(bool isInputEvent)
		{
			if (isInputEvent)
			{
				if (!MenuPanel.invalidateEvent())
				{
					return;
				}

				buttonClick.Play();
			}
			else
			{
				MenuPanel.invalidateEvent();
			}

			openPanel(marketPanel, MarketController.STATE_SHOW_ROOM, false);
			
			AnalyticsDecorator.instance.marketButtonClick();
		}
		
		public void everyPlayButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}
			
			Console.trace("everyPlayButtonClick");
			
			// Only plays the disabled-click sound.
			DoodleRace.instance.soundManager.buttonClickDisabled.Play();
		}
		
		public void settingsButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}

			buttonClick.Play();

			openPanel(settingsPanel, -1, false);

			AnalyticsDecorator.instance.settingsButtonClick();
		}
		
		public void shareButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}

			buttonClick.Play();
			
			openPanel(sharePanel, -1, false);
			
			AnalyticsDecorator.instance.shareButtonClick();
		}
		
		public void Update()
		{
			if (ScreenOverlay.instance.objectEnabled)
			{
				return;
			}
			
			MenuPanel.invalidateInputAction();

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				PlayerController player = DoodleRace.instance.player;

				// When the player is automatic or crashed, Escape closes the open panel, or quits
				// the app if none is open. During a race it dispatches "paused" instead.
				if (player.isAutomatic || player.state == "crash")
				{
					if (_currentPanel != null)
					{
						buttonClick.Play();
						closePanel();
					}
					else
					{
						Application.Quit();
					}
				}
				else
				{
					dispatchEvent(new CustomEvent("paused"));
				}
			}
		}
	}
}
