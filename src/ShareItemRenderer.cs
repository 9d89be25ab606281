/*
 * Fills one share icon from a screenshot record. setItem picks which text children to show, writes
 * a localized caption, builds the message text that is read later through shareText, and puts the
 * screenshot texture into the RawImage child. The label and description properties look up their
 * Text children by name on every access, so the prefab must keep children named Text and DescText.
 * OnEnable sets the icon's own Image back to opaque white each time the icon is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;
using doodleRace;

namespace doodleRace
{
	public class ShareItemRenderer : MonoBehaviour
	{
		/// <summary>
		/// Only the switch in setItem writes this, so after a None item it still holds the text of
		/// the last item that was shown.
		/// </summary>
		private string _shareText;
		public string shareText {
			get { return _shareText; }
		}
	
		public string label {
			
			get { 
				Transform textTransform = transform.FindChild ("Text");
				Text text = textTransform.GetComponent<Text> ();
				return text.text;
			}
			set {
				Transform textTransform = transform.FindChild ("Text");
				Text text = textTransform.GetComponent<Text> ();
				text.text = value;
			}
			
		}
		
		public string description {
			set {
				Transform textTransform = transform.FindChild ("DescText");
				Text text = textTransform.GetComponent<Text> ();
				text.text = value;
			}
		}
		
		public void setItem (Texture2D texture, ScreenshotData screenshotData)
		{
			Transform textTransform = transform.FindChild ("Text"); 
			Transform descTransform = transform.FindChild ("DescText");
			
			// With no screenshot taken yet, the whole icon is hidden.
			if (screenshotData.type == ScreenshotData.Type.None) {
				gameObject.SetActive (false);
			} else {
				
				gameObject.SetActive (true);
				
				// The stored distance is divided by 100 for display, so a stored 12345 becomes
				// 123.45 before it is formatted with the km unit.
				float dist = SocialDecorator.instance.distance / 100.0f;
				float speed = SocialDecorator.convertScoreToSpeed (SocialDecorator.instance.speed);
				
				Console.trace ("SocialDecorator.instance.score = " + SocialDecorator.instance.distance);
				Console.trace ("distance = " + dist);
				Console.trace ("SocialDecorator.instance.speed = " + SocialDecorator.instance.speed);
				Console.trace ("speed = " + speed);
				
				switch (screenshotData.type) {
				case ScreenshotData.Type.Common:
					textTransform.gameObject.SetActive (false);
					descTransform.gameObject.SetActive (true);
					
					// The common type shows only the distance line, so the label is hidden and
					// emptied. SharePanel still reads this empty label for the share subject and
					// the chooser title.
					this.label = string.Empty;
					this.description = 
						NumberFormatter.format (dist) + " " + LocaleManager.getString ("interface_km");
				
					string commonMail = LocaleManager.getString ("mail_common") + "\nhttp://racinggame.example/";
					// The localized template gets the distance as {0} and the speed as {1}. The
					// other types pass a single argument.
					_shareText = string.Format (commonMail, dist, speed);
					break;
				case ScreenshotData.Type.Vehicle:
					textTransform.gameObject.SetActive (true);
					descTransform.gameObject.SetActive (true);
							
					string vehicleText = LocaleManager.getString ("vehicle_" + screenshotData.vehicleName);
					// The name is split at its last space into two lines, so "Big Red Truck" gives
					// "Big Red" and "Truck". A single word stays on one line.
					int divideIndex = vehicleText.LastIndexOf (" ");
			
					if (divideIndex != -1) {
				
						string firstLine = vehicleText.Substring (0, divideIndex);
						string secondLine = vehicleText.Substring (divideIndex + 1);
										
						this.description = firstLine + "\n" + secondLine;
					} else {
				
						this.description = vehicleText;
					}
			
					this.label = LocaleManager.getString ("interface_new_vehicle");
					
					string newVehicleMail = LocaleManager.getString ("mail_new_vehicle") + "\nhttp://racinggame.example/";
					_shareText = string.Format (newVehicleMail, screenshotData.vehicleName);
					break;
				case ScreenshotData.Type.Speed:
					textTransform.gameObject.SetActive (true);
					descTransform.gameObject.SetActive (true);
					
					this.label = LocaleManager.getString ("interface_new_speed");
					this.description = 
						NumberFormatter.format (speed) + " " + LocaleManager.getString ("interface_kmh");
					
					string newSpeedMail = LocaleManager.getString ("mail_new_speed") + "\nhttp://racinggame.example/";
					_shareText = string.Format (newSpeedMail, speed);
					break;
				case ScreenshotData.Type.Distance:
					textTransform.gameObject.SetActive (true);
					descTransform.gameObject.SetActive (true);
					
					this.label = LocaleManager.getString ("interface_new_top");
					this.description = 
						NumberFormatter.format (dist) + " " + LocaleManager.getString ("interface_km");
					
					string newTopMail = LocaleManager.getString ("mail_new_top") + "\nhttp://racinggame.example/";
					_shareText = string.Format (newTopMail, dist);
					break;
				}
			}
			
			// The texture is set for every type, hidden icons included. The white color
			// keeps the image untinted.
			Transform imageTransform = transform.FindChild ("RawImage");
			RawImage image = imageTransform.GetComponent<RawImage> ();
			image.color = Color.white;
			image.texture = texture;
		}
		
		private float _x, _delay;
		private Image _activeStateImage;
		
		public void OnEnable ()
		{
			_x = 0.0f;
			_delay = 0.0f;
			_activeStateImage.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		public void Awake ()
		{
			// Awake runs before the first OnEnable, so this Image is cached by the time OnEnable
			// recolors it.
			_activeStateImage = transform.GetComponent<Image> ();
		}
		
	}
}
