/*
 * Shows progress toward a free vehicle. open compares the stored cup count with 100 and shows
 * either the waiting state, with the number of cups still needed, or the ready state. In the ready
 * state, the yes button opens the market panel's lottery. OnEnable caches both state containers,
 * and the patternScrollerEnabled override toggles the yes button's Bevel in the ready state.
 */
using UnityEngine; 

namespace doodleRace
{
    public class WinVehicleBar : MenuPanel 
    {
        // private

        private Transform stateDelayTransform;
        private Transform stateReadyTransform;

        public WinVehicleBar() { }

        //----- Public Properties -----

        public override bool patternScrollerEnabled
        {
            set
            {
                base.patternScrollerEnabled = value;

                // This is skipped until OnEnable has found StateReady.
                if (stateReadyTransform)
                {
					var buttonTransform = stateReadyTransform.FindChild("YesButton");

					var bevelTransform = buttonTransform.FindChild("Bevel");
					bevelTransform.gameObject.SetActive(value);
                }
            }
        }



        // ----- Public Methods -----

        public void yesButtonClick()
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            mainMenu.buttonClick.Play();

            // Sends the player to the market panel's lottery.
            this.doodleRace.mainMenu.openPanel(this.doodleRace.mainMenu.marketPanel, MarketController.STATE_LOTTERY);

            // The analytics event is sent after the market panel has been asked to open.
            AnalyticsDecorator.instance.freeGiftButtonClick();
        }

        public override void open(float delay = 0) 
        {
            base.open(delay);

            // With 73 cups, the waiting state shows 27. At 100 or more, the ready state is shown
            // instead.
            if (SettingManager.instance.cups < 100)
            {
                stateDelayTransform.gameObject.SetActive(true);
                stateReadyTransform.gameObject.SetActive(false);

                int cupCount = 100 - SettingManager.instance.cups;

					var amountTextTransform = stateDelayTransform.FindChild("AmountText");
					var textTransform = stateDelayTransform.FindChild("Text");

					var amountText = amountTextTransform.GetComponent<UnityEngine.UI.Text>();
					var text = textTransform.GetComponent<UnityEngine.UI.Text>();

					var delayString = branoren.LocaleManager.getString("notification_win_vehicle_delay");
					// Any {0} in the localized text is replaced by an empty string, because the
					// number appears separately in AmountText.
					delayString = string.Format(delayString, string.Empty);

                    // Concatenating with an empty string turns the int into its text form.
                    amountText.text = string.Empty + cupCount;
                    text.text = delayString;
            }
            else
            {
                stateDelayTransform.gameObject.SetActive(false);
                stateReadyTransform.gameObject.SetActive(true);

					var textTransform = stateReadyTransform.FindChild("Text");

					var text = textTransform.GetComponent<UnityEngine.UI.Text>();

                    text.text = branoren.LocaleManager.getString("notification_win_vehicle_ready");
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // open uses these transforms, so it depends on OnEnable having run first.
            stateDelayTransform = layoutTransform.FindChild("StateDelay");
            stateReadyTransform = layoutTransform.FindChild("StateReady");
        }
    }
}
