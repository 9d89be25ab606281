/*
 * Tints a UI Image with a hue that drifts at 5 degrees per second and is shared by every instance
 * through static state. updateColor must be called each frame to advance it, and each instance's
 * Update only reads the result. Brightness is interpolated between six preset values, one at each
 * 60-degree boundary.
 */
using UnityEngine;
using UnityEngine.UI;

using branoren;

namespace doodleRace {
	// color controller
	public class CanvasColorizer : MonoBehaviour {
		// static members
		private static float[] _brightnesses = new float[] { 0.95f, 0.85f, 0.95f, 0.95f, 1.0f, 0.95f };
		private static float _interval = 360 / _brightnesses.Length;
		private static float _brightness = 0;
		private static float _color = 0;
		public static float color {
			get { return _color; }
			set {
				_color = value;
				// 360 / 6 gives 60-degree segments.
				_interval = 360 / _brightnesses.Length;
			}
		}

		// static methods
		public static void updateColor() {
			_color += 5 * Time.deltaTime;
			// The hue wraps only once it exceeds 360, so a value of exactly 360 passes through to
			// the segment lookup below.
			if(_color > 360) {
				_color = 0;
			}

			int i1 = Mathf.FloorToInt(_color / _interval);
			int i2 = i1 + 1;
			// Past the last boundary, interpolation targets the first brightness again, so the
			// curve closes around the colour wheel.
			if(i2 > _brightnesses.Length - 1) {
				i2 = 0;
			}

			float c1 = i1 * _interval;
			float c2 = (i1 + 1) * _interval;
			float b1 = _brightnesses[i1];
			float b2 = _brightnesses[i2];

			// Linear interpolation within the segment. For example, at hue 90: i1=1, i2=2, c1=60,
			// c2=120, b1=0.85, b2=0.95, which gives 30*0.1/60+0.85 = 0.9.
			_brightness = (_color - c1) * (b2 - b1) / (c2 - c1) + b1;
		}

		// private members
		private Image _image;

		// Unity Engine
		public void OnEnable() {
			_image = transform.GetComponent<Image>();
			this.Update();
		}

		public void Update() {
			// Saturation is fixed at 0.65, and only the shared hue and brightness vary.
			Color color = ColorUtils.HSVtoRGB(_color, 0.65f, _brightness);
			_image.color = color;
		}
	}
}
