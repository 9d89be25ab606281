/*
 * Fades the two touch-area hints in or out over one second. The object turns itself off when a
 * fade-out reaches zero alpha, so isOpened stays true during the fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using doodleRace;

namespace doodleRace
{
	public class TutorialInput : MonoBehaviour
	{
		private Image leftImage;
		private Image rightImage;
	
		private Color _fromColor;
		private Color _destColor;
		private Color _color;
	
		private float _lerp;
		private float _delay;
	
		public bool isOpened { get { return gameObject.activeSelf; } }
	
		public void show (float delay)
		{
			_delay = delay;
		
			_fromColor = new Color (1, 1, 1, 0);
			_destColor = new Color (1, 1, 1, 1);
		
			_lerp = 0;
		
			gameObject.SetActive (true);
		}
	
		public void hide ()
		{
		
			_fromColor = new Color (1, 1, 1, 1);
			_destColor = new Color (1, 1, 1, 0);
		
			_lerp = 0;
		
			// If the object is already active, OnEnable does not run again, and the fade starts
			// from opaque on the next frame. _delay is not reset, so a pending show delay also
			// postpones the fade-out.
			gameObject.SetActive (true);
		}
	
	
		public void OnEnable ()
		{
		
			Transform leftImageTransform = transform.FindChild ("LeftButtonArea");
			Transform rightImageTransform = transform.FindChild ("RightButtonArea");
		
			leftImage = leftImageTransform.GetComponent<Image> ();
			rightImage = rightImageTransform.GetComponent<Image> ();
		
			leftImage.color = _fromColor;
			rightImage.color = _fromColor;
		}
	
		public void Update ()
		{
		
			if (_delay > 0.0f) {
				_delay -= Time.deltaTime;
		  
				return;
			}
		
			_lerp = Mathf.Clamp01 (_lerp + 1 * Time.deltaTime);
		
			_color = Color.Lerp (_fromColor, _destColor, _lerp);
		
			if (_color.a == 0.0f) {
				gameObject.SetActive (false);
			}
		
			leftImage.color = _color;
			rightImage.color = _color;
		}
	
	}
}
