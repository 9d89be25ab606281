using UnityEngine;

namespace branoren {
	/// <summary>
	/// A full-screen fade that survives level loads. It starts opaque; "complete" is sent when a
	/// fade ends.
	/// </summary>
	public class ScreenOverlay : MonoBehaviourDispatcher {

		private static ScreenOverlay _instance;

		private float _alpha = 1;
		private float _fromAlpha;
		private float _toAlpha;
		private float _duration;
		private float _delay;
		// -1 while no fade runs, else the fade's progress from 0 to 1
		private float _progress = -1;

		public static ScreenOverlay instance {
			get {
				if(_instance == null) {
					GameObject overlayObject = new GameObject("ScreenOverlay");
					DontDestroyOnLoad(overlayObject);
					_instance = overlayObject.AddComponent<ScreenOverlay>();
				}
				return _instance;
			}
		}

		public float alpha {
			get {
				return _alpha;
			}
		}

		/// <summary>
		/// True while the overlay covers any of the screen or is about to move.
		/// </summary>
		public bool objectEnabled {
			get {
				return _alpha > 0 || _progress >= 0;
			}
		}

		public void fadeOut(float duration, float delay, bool fromOpaque) {
			if(fromOpaque) {
				_alpha = 1;
			}
			fade(0, duration, delay);
		}

		public void fadeIn(float duration, float delay) {
			fade(1, duration, delay);
		}

		/// <summary>
		/// A fade with no duration and no delay is done at once, and so is its "complete".
		/// </summary>
		private void fade(float toAlpha, float duration, float delay) {
			_fromAlpha = _alpha;
			_toAlpha = toAlpha;
			_duration = duration;
			_delay = delay;
			_progress = 0;

			if(duration <= 0 && delay <= 0) {
				_alpha = toAlpha;
				_progress = -1;
				dispatchEvent(new CustomEvent("complete"));
			}
		}

		public void Update() {
			if(_progress < 0) {
				return;
			}
			if(_delay > 0) {
				_delay -= Time.unscaledDeltaTime;
				return;
			}

			_progress = _duration > 0 ? Mathf.Clamp01(_progress + Time.unscaledDeltaTime / _duration) : 1;
			_alpha = Mathf.Lerp(_fromAlpha, _toAlpha, _progress);

			if(_progress == 1) {
				_progress = -1;
				dispatchEvent(new CustomEvent("complete"));
			}
		}
	}
}
