/*
 * Shows a floating icon for a booster, where each booster has its own child under Sensors.
 * addBooster turns on the child matching the given name and resets its opacity. Update then raises
 * the icon, keeps it at the player's z and fades it to zero over about one second. Once faded, it
 * hides both the icon and this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRace {
	public class BoosterScore : MonoBehaviour {

		private Transform _playerTransform;

		private Transform _sensorsTransform;
		private Transform _boosterTransform;
		private Color _boosterColor;
		private Image _boosterImage;

		public void addBooster(string name, Vector3 boosterPosition) {
			gameObject.SetActive(true);

			var position = transform.position;

			position.x = boosterPosition.x;
			position.y = 3.35f;

			transform.position = position;

			_boosterColor.a = 1;
			// The name must match a Sensors child, because FindChild gives null for an unknown
			// name and the next line would then throw.
			_boosterTransform = _sensorsTransform.FindChild(name);
			_boosterTransform.gameObject.SetActive(true);
			_boosterImage = _boosterTransform.GetComponent<Image>();
			_boosterImage.color = _boosterColor;
		}

		public void Awake() {
			// Every icon starts hidden, so only the one picked in addBooster is shown.
			_sensorsTransform = transform.FindChild("Sensors");
			for(int i = 0; i < _sensorsTransform.childCount; i++) {
				Transform sensorTransform = _sensorsTransform.GetChild(i);
				sensorTransform.gameObject.SetActive(false);
			}

			_boosterColor = Color.white;
		}

		public void Start() {
			PlayerController player = DoodleRace.instance.player;
			_playerTransform = player.transform;

			gameObject.SetActive(false);
		}

		public void Update() {
			// Update relies on addBooster having run first, because _boosterTransform and
			// _boosterImage are set only there.
			if(_boosterColor.a == 0) {
				_boosterTransform.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}

			_boosterColor.a = Mathf.Clamp01(_boosterColor.a - 1 * Time.deltaTime);
			_boosterImage.color = _boosterColor;

			Vector3 playerPosition = _playerTransform.position;
			var position = transform.position;
			position.y += Time.deltaTime * 2;
			position.z = playerPosition.z;
			transform.position = position;
		}

	}
}
