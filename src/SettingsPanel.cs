/*
 * Shows settings buttons and toggles and applies the settings to the running game. OnEnable finds
 * the buttons, toggles and info line, and sets each toggle from the stored settings. Each toggle
 * handler stores the new value, shows a localized message in the info line, and calls applyState.
 * applyState always picks an audio snapshot, and when asked to update everything it also applies
 * effects, quality, locale, obstacle manager type and frame rate. The restore flow subscribes to
 * store kit events and unsubscribes once a restore finishes or fails.
 */
using UnityEngine; 

namespace doodleRace
{
	public class SettingsPanel : MenuPanel 
	{
        /// <summary>
        /// One mixer snapshot per combination of the sound and music flags; applyState transitions
        /// to exactly one of them.
        /// </summary>
        public UnityEngine.Audio.AudioMixerSnapshot soundAndMusic;
        public UnityEngine.Audio.AudioMixerSnapshot soundOnly;
        public UnityEngine.Audio.AudioMixerSnapshot musicOnly;
        public UnityEngine.Audio.AudioMixerSnapshot silence; 

		private UnityEngine.UI.Toggle soundToggleButton;
        private UnityEngine.UI.Toggle musicToggleButton;
        private UnityEngine.UI.Toggle fxToggleButton;
        private UnityEngine.UI.Toggle tutorialToggleButton;
        private UnityEngine.UI.Toggle batteryToggleButton;
        private InfoLine infoLine;
        private Transform languageTransform;
        private Transform restoreTransform;
        private Transform pushTransform;
        private Transform aboutTransform;

        public SettingsPanel() {}


        //----- Public Properties -----
        private bool _restoreFirstTime = true;
        public override bool patternScrollerEnabled
        {
            set
            {
                base.patternScrollerEnabled = value;

                // Like the language panel, every direct child of both rows needs a Bevel child.
                if (layoutTransform)
                {
					var firstRowTransform = layoutTransform.FindChild("FirstRow");
					var secondRowTransform = layoutTransform.FindChild("SecondRow");

                    foreach (Transform localeButton in firstRowTransform)
					{
						var bevelTransform = localeButton.FindChild("Bevel");

						bevelTransform.gameObject.SetActive(value);
					}

                    foreach (Transform localeButton in secondRowTransform)
					{
						var bevelTransform = localeButton.FindChild("Bevel");

						bevelTransform.gameObject.SetActive(value);
					}
                }
            }
        }


        //----- Public Methods -----

        public override void open(float delay = 0)
        {
            base.open(delay);

            // restoreTransform is found in OnEnable, so open relies on OnEnable having run. The
            // button is disabled when the store kit reports that payments cannot be made.
            var button = restoreTransform.GetComponent<UnityEngine.UI.Button>();


            button.interactable = this.doodleRace.storeKit.canMakePayments();

        }


        public void applyState(bool updateEverything = true)
        {
            bool soundEnabled = SettingManager.instance.soundEnabled;
            bool musicEnabled = SettingManager.instance.musicEnabled;

            // Each of the four cases transitions over 1 second; for example, sound on with music
            // off goes to soundOnly.
            if (soundEnabled && musicEnabled)
            {
                soundAndMusic.TransitionTo(1f);
            }
            else if (soundEnabled)
            {
                soundOnly.TransitionTo(1f);
            }
            else if (musicEnabled)
            {
                musicOnly.TransitionTo(1f);
            }
            else
            {
                silence.TransitionTo(1f);
            }

            // The sound and music handlers pass false, since only the audio snapshot changes. The
            // fx, tutorial and battery handlers pass true.
            if (updateEverything)
            {
                //зависимости от фэхов
                mainMenu.startBar.patternScrollerEnabled = SettingManager.instance.fxEnabled;
				mainMenu.finishBar.patternScrollerEnabled = SettingManager.instance.fxEnabled;
				// The settings panel is included in this list, so its own Bevel children follow
				// the effects setting.
				mainMenu.settingsPanel.patternScrollerEnabled = SettingManager.instance.fxEnabled;

                // Effects on selects quality level 1 and a durationLife of 4; effects off selects
                // level 0 and 2.
                if (SettingManager.instance.fxEnabled)
                {
                    QualitySettings.SetQualityLevel(1);
                    DestructibleObstacle.durationLife = 4;
                }
                else
                {
                    QualitySettings.SetQualityLevel(0);
                    DestructibleObstacle.durationLife = 2;
                }

                DoodleRace.instance.environment.fxEnabled = SettingManager.instance.fxEnabled;


                // The locale switch runs only when the stored value differs from LocaleManager's,
                // so repeated applyState calls do not reload strings. This is where a choice made
                // in the language panel takes effect.
                if (SettingManager.instance.locale != branoren.LocaleManager.locale)
                {
                    branoren.LocaleManager.locale = SettingManager.instance.locale;
                    doodleRace.updateLocale();
                }


                // The obstacle manager type is swapped by destroying the component and adding the
                // other type to the same GameObject. The is checks skip the swap when the right
                // type is already in place. Object.Destroy takes effect after the current update,
                // so both components exist briefly.
                if (SettingManager.instance.tutorialEnabled)
                {
                    ObstacleManager obstacleManager = DoodleRace.instance.obstacleManager;
					var go = obstacleManager.gameObject;
                    if (!(obstacleManager is TutorialObstacleManager))
                    {
                        UnityEngine.Object.Destroy(obstacleManager);
                        go.AddComponent<TutorialObstacleManager>();
                    }
                }
                else
                {
                    ObstacleManager obstacleManager = DoodleRace.instance.obstacleManager;
					var go = obstacleManager.gameObject;
                    if (obstacleManager is TutorialObstacleManager)
                    {
                        UnityEngine.Object.Destroy(obstacleManager);
                        go.AddComponent<ObstacleManager>();
                    }
                }

                // Battery saving caps the target frame rate at 30 instead of 60.
                if (SettingManager.instance.conserveBatteryEnabled)
                {
                    Application.targetFrameRate = 30;
                }
                else
                {
                    Application.targetFrameRate = 60;
                }

            }
        }


        private void updateState() 
        {

        }

        public void soundButtonClick()
        {
            // Nothing happens when the stored value already matches the toggle. This also filters
            // the change events raised when OnEnable assigns isOn from the settings.
            if (SettingManager.instance.soundEnabled == soundToggleButton.isOn)
                return;

            SettingManager.instance.soundEnabled = soundToggleButton.isOn;

            if (soundToggleButton.isOn)
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_sound_on");
            }
            else
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_sound_off");
            }

            // Only the audio snapshot needs to change here.
            applyState(false);
        }

        public void musicButtonClick()
        {
            if (SettingManager.instance.musicEnabled == musicToggleButton.isOn)
                return;

            mainMenu.buttonClick.Play();

            SettingManager.instance.musicEnabled = musicToggleButton.isOn;

            if (musicToggleButton.isOn)
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_music_on");
            }
            else
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_music_off");
            }

            applyState(false);
        }

        public void fxButtonClick()
        {
            if (SettingManager.instance.fxEnabled == fxToggleButton.isOn)
                return;

            mainMenu.buttonClick.Play();

            SettingManager.instance.fxEnabled = fxToggleButton.isOn;

            if (fxToggleButton.isOn)
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_fx_on");
            }
            else
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_fx_off");
            }

            // Passes true because effects also drive quality, scrollers and obstacle lifetime.
            applyState(true);
        }

        public void tutorialButtonClick()
        {
            if (SettingManager.instance.tutorialEnabled == tutorialToggleButton.isOn)
                return;
            
            mainMenu.buttonClick.Play();

            SettingManager.instance.tutorialEnabled = tutorialToggleButton.isOn;

            if (tutorialToggleButton.isOn)
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_tutorial_on");
            }
            else
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_tutorial_off");
            }

            // Passes true so the obstacle manager is swapped to match the new tutorial setting.
            applyState(true);
        }

        public void batteryButtonClick()
        {
            if (SettingManager.instance.conserveBatteryEnabled == batteryToggleButton.isOn)
                return;

            mainMenu.buttonClick.Play();

            SettingManager.instance.conserveBatteryEnabled = batteryToggleButton.isOn;

            if (batteryToggleButton.isOn)
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_battery_on");
            }
            else
            {
                infoLine.highlightedText = branoren.LocaleManager.getString("settings_battery_off");
            }

            // Passes true so the new frame rate cap is applied.
            applyState(true);
        }

        public void languageButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            mainMenu.buttonClick.Play();
            mainMenu.openPanel(mainMenu.languagePanel);

        }

        public void metricButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            mainMenu.buttonClick.Play();
        }

        private void onInAppPurchaseComplete(branoren.CustomEvent customEvent)
        {
            Console.trace("onInAppPurchaseComplete(restore)");

                var inAppPurchaseEvent = customEvent as branoren.InAppPurchaseEvent;
                Console.trace("inAppPurchaseEvent.productIdentifier = " + inAppPurchaseEvent.productIdentifier);
                // Each restored product identifier is passed to the market panel's addVehicle.
                mainMenu.marketPanel.addVehicle(inAppPurchaseEvent.productIdentifier);
        }

        private void onRestorePurchasesComplete(branoren.CustomEvent customEvent)
        {
            Console.trace("onRestorePurchasesComplete");

            // Both restore listeners are removed so that the next restore click, which checks for
            // restoreComplete, can subscribe again.
            var storeKit = customEvent.target as branoren.StoreKitDecorator;
            storeKit.removeEventListener("restoreComplete", onRestorePurchasesComplete);
            storeKit.removeEventListener("restoreError", onRestorePurchasesError);
            infoLine.highlightedText = branoren.LocaleManager.getString("settings_restore_success");
        }

        private void onRestorePurchasesError(branoren.CustomEvent customEvent)
        {
            Console.error("onRestorePurchasesError");

            var storeKit = customEvent.target as branoren.StoreKitDecorator;
            storeKit.removeEventListener("restoreComplete", onRestorePurchasesComplete);
            storeKit.removeEventListener("restoreError", onRestorePurchasesError);
            // Removes the same listeners as the success path, then shows the failure message.
            infoLine.highlightedText = branoren.LocaleManager.getString("settings_restore_failed");
        }

        public void restoreButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            Console.trace("restoreButtonClick");

            mainMenu.buttonClick.Play();

            // A restore starts only when no restoreComplete listener is attached, which means no
            // restore is still pending.
            if (this.doodleRace.storeKit.hasEventListener("restoreComplete") == false)
            {
                if (_restoreFirstTime)
                {
                    this.doodleRace.storeKit.addEventListener("upgradeComplete", onInAppPurchaseComplete);
                    _restoreFirstTime = false;
                }

                this.doodleRace.storeKit.addEventListener("restoreComplete", onRestorePurchasesComplete);
                this.doodleRace.storeKit.addEventListener("restoreError", onRestorePurchasesError);

                infoLine.highlightedText = branoren.LocaleManager.getString("settings_restore");
                // The restore is requested after the listeners are attached, so its result events
                // can reach them.
                this.doodleRace.storeKit.restoreProducts();
            }
        }

        public void pushButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            Console.trace("pushButtonClick");

            mainMenu.buttonClick.Play();
        }

        public void aboutButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            mainMenu.buttonClick.Play();
            mainMenu.openPanel(mainMenu.aboutPanel);
        }

        public override void OnEnable()
        {
            base.OnEnable();

				// These lookups run each time the panel is enabled, after base.OnEnable, and rely
				// on layoutTransform.
				var firstRowTransform = layoutTransform.FindChild("FirstRow");
				var secondRowTransform = layoutTransform.FindChild("SecondRow");
				var infoTransform = layoutTransform.FindChild("InfoLine");

				infoLine = infoTransform.GetComponent<InfoLine>();
                infoLine.text = branoren.LocaleManager.getString("settings_label");

                languageTransform = firstRowTransform.FindChild("LanguageButton");
                restoreTransform = firstRowTransform.FindChild("RestoreButton");
                pushTransform = firstRowTransform.FindChild("PushButton");
                aboutTransform = firstRowTransform.FindChild("AboutButton");

                // The restore button is shown only on the iPhone player.
                restoreTransform.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);

					var musicTransform = secondRowTransform.FindChild("MusicToggleButton");
					var soundTransform = secondRowTransform.FindChild("SoundToggleButton");
					var tutorialTransform = secondRowTransform.FindChild("TutorialToggleButton");
					var batteryTransform = secondRowTransform.FindChild("BatteryToggleButton");
					var fxTransform = secondRowTransform.FindChild("FxToggleButton");

					musicToggleButton = musicTransform.GetComponent<UnityEngine.UI.Toggle>();
					soundToggleButton = soundTransform.GetComponent<UnityEngine.UI.Toggle>();
					tutorialToggleButton = tutorialTransform.GetComponent<UnityEngine.UI.Toggle>();
					batteryToggleButton = batteryTransform.GetComponent<UnityEngine.UI.Toggle>();
					fxToggleButton = fxTransform.GetComponent<UnityEngine.UI.Toggle>();

                    // The toggles are set from the stored settings, and the click handlers treat
                    // the resulting change events as no-ops because the values already match.
                    musicToggleButton.isOn = SettingManager.instance.musicEnabled;
                    soundToggleButton.isOn = SettingManager.instance.soundEnabled;
                    tutorialToggleButton.isOn = SettingManager.instance.tutorialEnabled;
                    batteryToggleButton.isOn = SettingManager.instance.conserveBatteryEnabled;
                    fxToggleButton.isOn = SettingManager.instance.fxEnabled;
        }
	}
}
