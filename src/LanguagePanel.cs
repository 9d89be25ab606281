/*
 * Lets the player pick a language. Each public button handler passes a locale code to
 * localeButtonClick, which stores it in the settings and closes this panel. It then calls
 * applyState on the settings panel so the new locale takes effect, and reopens that panel. The
 * patternScrollerEnabled override also shows or hides the Bevel child on every button in both
 * rows.
 */
using UnityEngine; 

namespace doodleRace
{
	public class LanguagePanel : MenuPanel 
	{
		public LanguagePanel() {}


        //----- Public Properties -----

        public override bool patternScrollerEnabled
        {
            set
            {
                base.patternScrollerEnabled = value;

                // When the layout is not available yet, only the base setting is applied.
                if (layoutTransform)
                {
					var firstRowTransform = layoutTransform.FindChild("FirstRow");
					var secondRowTransform = layoutTransform.FindChild("SecondRow");

                    //---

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
        
        //----- Private Methods -----

        private void localeButtonClick(string locale)
        {
            if (MenuPanel.invalidateEvent() == false)
                return;

            // The code is only stored here. applyState(true) below compares it with
            // LocaleManager's current locale and performs the switch.
            SettingManager.instance.locale = locale;
            close();

            mainMenu.buttonClick.Play();
            // applyState(true) runs before the settings panel reopens, so that panel shows in the
            // newly chosen language.
            mainMenu.settingsPanel.applyState(true);
            mainMenu.openPanel(mainMenu.settingsPanel); // Open Settings Panel ----
        }

        // ----- Public Methods -----
        public void chineseButtonClick()
        {
			localeButtonClick("_zh-cn");
        }

		public void usEnglishButtonClick()
		{
			localeButtonClick("_en-us");
		}
		
        public void englishButtonClick()
        {
          localeButtonClick("_en-en");
        }
        
        public void frenchButtonClick()
        {
          localeButtonClick("_fr");
        }

        public void germanButtonClick()
        {
        	localeButtonClick("_de");
        }

        public void italianButtonClick()
        {
        	localeButtonClick("_it");
        }

        public void russianButtonClick()
        {
			localeButtonClick("_ru");
        }

        public void ukrainianButtonClick()
        {
			localeButtonClick("_uk");
        }
    }
}
