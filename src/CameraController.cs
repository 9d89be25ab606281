/*
 * Moves a camera rig that holds one landscape camera and one portrait camera, keeping it a fixed z
 * distance behind the player. Start and changeOrientation pick the active camera, point the main
 * menu canvas at it and set its field of view from the screen aspect. FixedUpdate then eases the
 * rig toward the player and follows x only in portrait. It also shakes the active camera while the
 * player is colliding but not crashed.
 */
using UnityEngine;

namespace doodleRace {
	public class CameraController : MonoBehaviour {

		private Camera _landscapeCamera;
		private Camera _portraitCamera;

		private PlayerController _player;
		private Transform _cameraTransform;
		private Canvas _canvas;

		private float _shift;
		private float _lerp = 0.25f;

		public void changeOrientation(ScreenOrientation orientation) {
			// Other orientations, such as face up or unknown, leave the current camera and canvas
			// unchanged.
			if((orientation == ScreenOrientation.LandscapeLeft) || (orientation == ScreenOrientation.LandscapeRight)) {
				_landscapeCamera.gameObject.SetActive(true);
				_portraitCamera.gameObject.SetActive(false);
				_cameraTransform = _landscapeCamera.transform;

				_canvas.worldCamera = _landscapeCamera;

				landscapeRatio();
			} else if((orientation == ScreenOrientation.Portrait) || (orientation == ScreenOrientation.PortraitUpsideDown)) {
				_landscapeCamera.gameObject.SetActive(false);
				_portraitCamera.gameObject.SetActive(true);
				_cameraTransform = _portraitCamera.transform;

				_canvas.worldCamera = _portraitCamera;

				portraitRatio();
			}
		}

		private void landscapeRatio() {
			Camera mainCamera = _landscapeCamera;

			// Wider screens get a narrower field of view: 1920x1080 gives a ratio of 1.78 and so
			// 21 degrees, while 1024x768 gives 1.33 and 24 degrees.
			float ratio = (float)Screen.width / Screen.height;
			if(ratio < 1.5f) {
				mainCamera.fieldOfView = 24.0f;
			} else if(ratio < 1.6f) {
				mainCamera.fieldOfView = 23.0f;
			} else if(ratio < 1.7f) {
				mainCamera.fieldOfView = 22.0f;
			} else {
				mainCamera.fieldOfView = 21.0f;
			}
		}

		private void portraitRatio() {
			Camera mainCamera = _portraitCamera;

			// Uses height over width, so taller screens get a wider view: 1080x1920 gives a ratio
			// of 1.78 and so 38 degrees.
			float ratio = (float)Screen.height / Screen.width;
			if(ratio < 1.5f) {
				mainCamera.fieldOfView = 36.00f;
			} else if(ratio < 1.6f) {
				mainCamera.fieldOfView = 36.50f;
			} else if(ratio < 1.7f) {
				mainCamera.fieldOfView = 37.00f;
			} else {
				mainCamera.fieldOfView = 38.00f;
			}
			Console.trace("portrait Screen = " + Screen.width + "x" + Screen.height + " (" + ratio + "), fov = " + mainCamera.fieldOfView);
		}

// --- MONOBEHAVIOUR INTERFACE ---------------------------------------------

		public void Awake() {
			_landscapeCamera = transform.FindChild("LandscapeCamera").GetComponent<Camera>();
			_portraitCamera = transform.FindChild("PortraitCamera").GetComponent<Camera>();
		}

		public void Start() {
			DoodleRace game = DoodleRace.instance;
			_player = game.player;
			_canvas = game.mainMenu.GetComponent<Canvas>();

			// The offset is captured once; FixedUpdate keeps the rig this far behind the player on
			// z.
			_shift = _player.transform.localPosition.z - transform.localPosition.z;

			// Whichever camera is left active in the scene decides the starting orientation.
			if(_landscapeCamera.gameObject.activeSelf) {
				_cameraTransform = _landscapeCamera.transform;
				_canvas.worldCamera = _landscapeCamera;

				landscapeRatio();
			} else {
				_cameraTransform = _portraitCamera.transform;
				_canvas.worldCamera = _portraitCamera;

				portraitRatio();
			}
		}

		public void FixedUpdate() {
			if(_player.state != "crash" && _player.isCollisioned == true) {
				// The jitter moves the active camera's local position, not the rig, so it stacks
				// on top of the following done below.
				_cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition, _cameraTransform.localPosition + Random.insideUnitSphere * 0.175f, 25 * Time.deltaTime);
			}

			var playerPosition = _player.transform.position;
			// Because the target starts at zero, y is always drawn back to 0, and so is x in
			// landscape.
			var position = Vector3.zero;

			if(Screen.width < Screen.height) {
				position.x = Mathf.Lerp(this.transform.position.x, _player.transform.position.x, 0.175f);
				position.x = Mathf.Clamp(position.x, -3, 3);
			}
			position.z = _player.transform.position.z - _shift;
			// Higher clutch raises the share of the gap closed each step, clamped between 0.225
			// and 0.45.
			_lerp = Mathf.Clamp(_lerp + _player.clutch * Time.smoothDeltaTime, 0.225f, 0.45f);
			transform.position = Vector3.Lerp(transform.position, position, _lerp);
		}
	}
}
