/*
 * Pops up a small preview of the latest screenshot and then sends it off screen. show resets the
 * animation and activates the object, and its OnEnable finds the layout and fills Icon_1. Update
 * then grows the preview's height and holds it for two seconds. After that it dispatches a single
 * "complete" event and moves the preview toward a fixed corner while shrinking it, then
 * deactivates it.
 */
using UnityEngine;
using branoren;
using doodleRace;


namespace doodleRace
{
	public class SharePreview : MonoBehaviourDispatcher
	{
		protected Transform layoutTransform;
	
		private Vector3 _fromPosition;
		private Vector3 _destPosition;
	
		private float _lerpScaleIncrement;
		private float _lerpScale;
	
	
		private float _lerpMovementDirection;
		private float _lerpMovementIncrement;
		private float _lerpMovement;
		private float _delay;
		private bool _isOpened;
	
	
		public void setItem (int index, ScreenshotData screenshotData)
		{
		
			Console.trace("screenshotData = " + screenshotData.type.ToString());
		
			Transform iconTransform = layoutTransform.FindChild ("Icon_" + index); 
			ShareItemRenderer itemRenderer = iconTransform.GetComponent<ShareItemRenderer> ();
			itemRenderer.setItem (screenshotData.texture, screenshotData);
		}
	
		public void screenShotPreviewClick ()
		{
		
			// Clicks pass through the shared menu gate, and the share itself runs in the main
			// menu's share panel using this preview's icon.
			if (! MenuPanel.invalidateEvent ()) {
				return;
			}
		
			MainMenu mainMenu = DoodleRace.instance.mainMenu;
			mainMenu.sharePanel.shareItem(layoutTransform.FindChild("Icon_1"));
		}
	
	
		public void show ()
		{
			_lerpMovementDirection = - 512.0f;
			_lerpMovementIncrement = 2.5f;
		
			_lerpScaleIncrement = 3.0f;
			_lerpScale = 0.0f;
		
			_isOpened = false;
		
			_fromPosition = transform.localPosition;
		
			_destPosition = new Vector3 ((- 250), - 500, 0);
		
			// Height starts at zero. Update squares a growth factor that climbs by 3 per second,
			// so the preview reaches full height after about a third of a second.
			transform.localScale = new Vector3 (1, 0, 1);
		  
			DoodleRace.instance.soundManager.sharePreview.Play ();
			gameObject.SetActive (true);
		}
	
		public void hide ()
		{
		
		}
	
		public void OnEnable ()
		{
			layoutTransform = transform.FindChild("ContentLayout");
		
			PaparazzoController paparazzoController = DoodleRace.instance.paparazzo;
		
			setItem (1, paparazzoController.getScreenshotByIndex (0));
		}
	
		public void Update ()
		{
		
			if (! _isOpened) {
				_lerpScale = Mathf.Clamp01 (_lerpScale + _lerpScaleIncrement * Time.deltaTime);
				Vector3 scale = transform.localScale;
				scale.y = Mathf.Pow (_lerpScale, 2);
		
				// Clamp01 returns exactly 1, and 1 squared is 1, so this exact comparison ends the
				// growth.
				if (scale.y == 1) {
					_lerpMovement = 0.0f;
					_delay = 2.0f;
					_isOpened = true;
				}
		
				transform.localScale = scale;
			} else {
				if (_delay > 0.0f) {
					_delay = Mathf.Clamp (_delay - Time.deltaTime, 0.0f, 200.0f);
			  
					if (_delay == 0.0f) {
						// Setting -1 makes "complete" fire only once. From the next frame the move
						// phase runs.
						_delay = - 1.0f;
				
						dispatchEvent (new CustomEvent ("complete", null));
					}	
					return;
				}
		  
			
				_lerpMovement = Mathf.Clamp01 (_lerpMovement + 1 * Time.deltaTime);
			
				Vector3 lerpPosition = Vector3.Lerp (_fromPosition, _destPosition, _lerpMovement);
				Vector3 lerpScale = transform.localScale;
				lerpScale.x = Mathf.Clamp01 (lerpScale.x - 1.75f * Time.deltaTime);
				lerpScale.y = Mathf.Clamp01 (lerpScale.y - 1.75f * Time.deltaTime);
			
				if (_lerpMovement == 1.0f) {
					// Deactivates once the move reaches its end, and goes back to its place for the
					// next show.
					gameObject.SetActive (false);
					lerpPosition = _fromPosition;
				}
			
				transform.localPosition = lerpPosition;
				transform.localScale = lerpScale;
		  
			}
		}
	}
}
