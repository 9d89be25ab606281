/*
 * Shows a floating label with a collected count near the bonus's x position. The label rises,
 * stays at the player's z, fades out over about one second and then hides itself. addCups places
 * and resets it, and Update animates it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRace {
	public class BonusScore : MonoBehaviour {

		private Transform _playerTransform;
		private Color _labelColor;
		private Text _labelText;

		public void addCups(int count, Vector3 bonusPosition) {
			gameObject.SetActive(true);

			var position = transform.position;

			position.x = bonusPosition.x;
			position.y = 3.25f;

			transform.position = position;

			// Full opacity restarts the fade, which Update runs at one unit per second.
			_labelColor.a = 1;
			_labelText.text = string.Empty + count;
			_labelText.color = _labelColor;
		}

		public void Start() {
			PlayerController player = DoodleRace.instance.player;
			_playerTransform = player.transform;

			_labelText = transform.FindChild("Text").GetComponent<Text>();
			_labelColor = _labelText.color;

			gameObject.SetActive(false);
		}

		public void Update() {
			// The check runs before the decrement, so the object hides on the frame after alpha
			// reaches 0.
			if(_labelColor.a == 0) {
				gameObject.SetActive(false);
			}

			_labelColor.a = Mathf.Clamp01(_labelColor.a - 1 * Time.deltaTime);
			_labelText.color = _labelColor;

			Vector3 playerPosition = _playerTransform.position;
			var position = transform.position;
			position.y += Time.deltaTime * 2;
			position.z = playerPosition.z;
			transform.position = position;
		}

	}
}
