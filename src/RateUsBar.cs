/*
 * Shows a prompt asking the player to rate the game. The yes button starts a one-shot timer and
 * closes the bar. When the timer completes, the game is marked as rated, an analytics event is
 * sent, and the store page for the current platform is opened. open refreshes the localized prompt
 * text.
 */
using UnityEngine; 

namespace doodleRace
{
	public class RateUsBar : MenuPanel 
	{
		// private
		private branoren.Timer _rateDelayTimer;

		public RateUsBar() {}



		//----- Public Properties -----

        public override bool patternScrollerEnabled
        {
            set
            {
                base.patternScrollerEnabled = value;

                if (layoutTransform)
                {
					var buttonTransform = layoutTransform.FindChild("YesButton");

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

            // The timer is created only once, so later clicks do not schedule another store visit.
            if (_rateDelayTimer == null)
            {
                _rateDelayTimer = new branoren.Timer(500, 1);
                _rateDelayTimer.addEventListener("timerComplete", onRateDelayComplete);
                _rateDelayTimer.start();
            }
            // The bar is marked complete before closing.
            _isComplete = true;
            close();
        }

        private void onRateDelayComplete(branoren.CustomEvent customEvent)
        {
            SettingManager.instance.gameRated = true;
            AnalyticsDecorator.instance.rateUsButtonClick();
            // Only Android and iPhone players open a store page; other platforms only record the
            // rating and send the analytics event.
            if (Application.platform == RuntimePlatform.Android)
                Application.OpenURL("market://details?id=" + "YOUR_ANDROID_APP_ID");
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                Application.OpenURL("itms-apps://itunes.apple.com/app/out-of-brakes/idYOUR_APP_STORE_ID");
        }
       
        public override void open(float delay = 0)
        {
            base.open(delay);

					// The text is fetched on every open, so it follows the current locale.
					var textTransform = layoutTransform.FindChild("Text");

					var text = textTransform.GetComponent<UnityEngine.UI.Text>();
                    text.text = branoren.LocaleManager.getString("notification_rate_us");

        }
    }
}
