/*
 * Scrolls an object left or right at a speed shared by all instances. Whenever it drifts more than
 * one 128-unit checker step left of its start, it jumps right by a step, so the pattern seems
 * endless.
 */
using UnityEngine;

namespace doodleRace {
	public class CheckerScroller : MonoBehaviour {
		private static Vector3 _delta = Vector3.zero;
		public static float speed {
			get {
				return _delta.x;
			}
			set {
				_delta.x = value;
			}
		}

		private const float checkerStep = 128;
		private float _scrollPosition;

		// Unity Engine
		public void Start() {
			_scrollPosition = transform.localPosition.x;
		}

		public void Update() {
			Vector3 position = transform.localPosition;
			position += _delta * Time.deltaTime;

			if(position.x < _scrollPosition - checkerStep) {
				position.x += checkerStep;
			}

			transform.localPosition = position;
		}
	}
}
