/*
 * Prepares the layout for a shareable image. Start caches the leaderboard, presentation and image
 * parts under ComposerCanvas and then deactivates the object. init later shows or hides the title
 * panel and fills the vehicle label with that vehicle's localized name.
 */
using UnityEngine; 

namespace doodleRace
{
    public class ShareImageComposer : MonoBehaviour 
	{
		private Transform titlePanelTransform;
		private Transform vehiclePanelTransform;
		private Transform leaderboardTransform;
		private Transform presentationTransform;

		private UnityEngine.UI.Text vehicleText;
		private UnityEngine.UI.Image image;
        
        public ShareImageComposer() {}

		public void init(string vehicleName, Camera camera, bool showTitle)
		{
			titlePanelTransform = transform.FindChild("TitlePanel");
			titlePanelTransform.gameObject.SetActive(showTitle);
			vehiclePanelTransform = transform.FindChild("VehiclePanel");

			var contentTransform = vehiclePanelTransform.FindChild("ContentLayout");

			var textTransform = contentTransform.FindChild("Text");

			vehicleText = textTransform.GetComponent<UnityEngine.UI.Text>();

			// The locale key is "vehicle_" plus the given name; for example, "truck" looks up
			// "vehicle_truck".
			vehicleText.text = branoren.LocaleManager.getString("vehicle_" + vehicleName);
		}	
        
        public void Start() 
        {
			var contentTransform = transform.FindChild("ComposerCanvas");
			var composerCameraTransform = transform.FindChild("ComposerCamera");

			leaderboardTransform = contentTransform.FindChild("Leaderboard");
			presentationTransform = contentTransform.FindChild("Presentation");

			var imageTransform = contentTransform.FindChild("Image");

			image = imageTransform.GetComponent<UnityEngine.UI.Image>();
			// The object deactivates itself at the end of Start and stays hidden until other code
			// enables it.
			gameObject.SetActive(false);
        }
    }
}
