/*
 * Runs the in-race readout: distance, speed and cups as text, a speedometer needle, and a panel
 * that slides between two layouts. OnEnable finds the child objects by name and must run before
 * any setter, because every setter writes into those references. Values start at -1, so OnEnable's
 * first assignments of 0 count as changes and fill in the text. updateLocale uses the same reset
 * to rebuild the text with new unit strings. Update eases the RectTransform offsets each frame
 * toward the targets that maximize and minimize set.
 */
namespace doodleRace
{
	using UnityEngine;
	using UnityEngine.UI;
	using branoren;

	public class InstrumentPanel : MenuPanel
	{
		private Transform distanceTransform;
		private Transform speedTransform;
		private Transform cupsTransform;
		private Transform pauseTransform;
		private Transform speedArrowTransform;
		private Text distanceText;
		private Text speedText;
		private Text cupsText;
		private int _cupsThreshold;
		private float _distance = -1f;
		private float _speed = -1f;
		private int _cups = -1;
		private int _prevCups = -1;
		private float _leftArrowAngle = -95f;
		private float _rightArrowAngle = 95f;
		private RectTransform rectTransform;
		private Vector2 destOffsetMin = new Vector2(0f, 0f);
		private Vector2 destOffsetMax = new Vector2(0f, 0f);
		private string _kmLocale;
		private string _kmhLocale;

		public GameObject pauseButton { get {return pauseTransform.gameObject;}}
		
		public float distance
		{
			set
			{
				if (!Mathf.Approximately(_distance, value))
				{
					_distance = value;
					distanceText.text = NumberFormatter.format(_distance) + " " + _kmLocale;
				}
			}
			
			get { return _distance; }
		}
		
		public float speed
		{
			set
			{
				// Rounds to one decimal, e.g. 42.37 -> 423.7 -> 424 -> 42.4, so the text is
				// rebuilt only when the shown value changes.
				float roundedValue = Mathf.Round(value * 10f) / 10f;

				if (_speed != roundedValue)
				{
					_speed = roundedValue;
					speedText.text = NumberFormatter.format(_speed) + " " + _kmhLocale;
				}

				// Maps 0..100 onto the arc from -95 to 95 degrees, e.g. 50 gives 0, then adds up
				// to 20 degrees of random jitter either way; Mathf.Lerp clamps, so speeds above
				// 100 pin at 95.
				float percent = _speed / 100f;
				float angle = Mathf.Lerp(_leftArrowAngle, _rightArrowAngle, percent) + Random.Range(-20f, 20f);
				Quaternion destAngle = Quaternion.AngleAxis(angle, Vector3.back);
				
				// Turns the needle part of the way toward the target on each assignment, even when
				// the text is unchanged, so repeated calls make the jitter show as a wobble.
				speedArrowTransform.localRotation = Quaternion.Lerp(speedArrowTransform.localRotation, destAngle, 10f * Time.deltaTime);
			}
			
			get { return _speed; }
		}
		
		public int cupsThreshold
		{
			set
			{
				// Sets the shown count to the value as well, so the counter jumps there without
				// stepping.
				_cupsThreshold = value;
				_cups = value;
			}
		}

		public int cups
		{
			set
			{
				_cupsThreshold = value;

				// Each assignment closes a quarter of the remaining gap, rounded up: going from 0
				// toward 100 shows 25, then 44, then 58. The clamp keeps the count within 0 and
				// the target.
				float difference = (_cupsThreshold - _cups) * .25f;
				_cups = Mathf.Clamp(_cups + Mathf.CeilToInt(difference), 0, _cupsThreshold);

				if (_prevCups != _cups)
				{
					_prevCups = _cups;
					cupsText.text = NumberFormatter.format(_cups);
				}
			}
		}

		public void maximize()
		{
			destOffsetMin = new Vector2(0f, 0f);
			destOffsetMax = new Vector2(0f, 0f);
		}

		public void minimize()
		{
			// Screens narrower than 3:2 keep the full layout; 1024x768 (1.33) returns here, while
			// 1920x1080 (1.78) moves both offsets by 88.
			float aspectRatio = (float)Screen.width / Screen.height;
			
			if (aspectRatio < 1.5f)
			{
				return;
			}

			destOffsetMin = new Vector2(0f, 88f);
			destOffsetMax = new Vector2(0f, 88f);
		}

		public override void updateLocale()
		{
			_kmLocale = LocaleManager.getString("interface_km");
			_kmhLocale = LocaleManager.getString("interface_kmh");
			// Saves the values and resets the backing fields to -1, so the setters see a change
			// and rebuild the text. The speed setter also moves the needle.
			float currentSpeed = _speed;
			float currentDistance = _distance;
			_speed = -1f;
			_distance = -1f;
			speed = currentSpeed;
			distance = currentDistance;
		}
		
		public override void OnEnable()
		{
			distanceTransform = transform.FindChild("Distance");
			speedTransform = transform.FindChild("Speed");
			cupsTransform = transform.FindChild("Cups");
			pauseTransform = transform.FindChild("PauseButton");
			speedArrowTransform = speedTransform.FindChild("Icon").FindChild("Arrow");
			speedArrowTransform.localRotation = Quaternion.AngleAxis(_leftArrowAngle, Vector3.back);
			distanceText = distanceTransform.FindChild("Text").GetComponent<Text>();
			speedText = speedTransform.FindChild("Text").GetComponent<Text>();
			cupsText = cupsTransform.FindChild("Text").GetComponent<Text>();
			rectTransform = transform.GetComponent<RectTransform>();
			distance = 0f;
			speed = 0f;
			cups = 0;
		}

		public override void Update()
		{
			// Moves 8*deltaTime of the remaining distance each frame, so the motion eases out.
			rectTransform.offsetMin = Vector2.Lerp(rectTransform.offsetMin, destOffsetMin, 8f * Time.deltaTime);
			rectTransform.offsetMax = Vector2.Lerp(rectTransform.offsetMax, destOffsetMax, 8f * Time.deltaTime);
		}
	}
}
