/*
 * Builds a prefilled support email: Awake stores the device identifier, and getHashCodeIdentifier
 * turns it into a short ticket code. mailButtonClick puts that code into an escaped subject and
 * body along with the OS, app version and device model, then passes a mailto link to the platform.
 */
using UnityEngine; 

namespace doodleRace
{
	public class AboutPanel : MenuPanel 
	{
		private string _deviceUniqueIdentifier;

		public AboutPanel() {}

        public string getHashCodeIdentifier()
        {
            // The string hash is formatted as eight uppercase hex digits, so a hash of -1 prints
            // as FFFFFFFF. Awake must have run first, or the field is still null.
            return _deviceUniqueIdentifier.GetHashCode().ToString("X8");
        }


		//----- Public Methods -----


        public void Awake()
        {
            _deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;    
        }


        public void mailButtonClick()
        {
            // The click is ignored when the shared MenuPanel.invalidateEvent check returns false.
            if (MenuPanel.invalidateEvent() == false)
                return;

            Console.trace("mailButtonClick()");

            string to = "support@game-support.example";
            // Escaping is needed because spaces and newlines would otherwise break the query part
            // of the mailto link.
            string subject = System.Uri.EscapeDataString("Out of Brakes Support Ticket");
            string body = System.Uri.EscapeDataString(
                  "-------------------------------------------\n"
                + "Do not remove this.\n"
                + "Ticket ID: " + getHashCodeIdentifier() + "\n"
                + "Operating System: " + SystemInfo.operatingSystem 
                + ", App version: " + SettingManager.instance.version 
                + ", Device: " + SystemInfo.deviceModel + "\n"
                + "-------------------------------------------\n"
                + "Please describe your issue below:\n");

            Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + body);
        }
	}
}
