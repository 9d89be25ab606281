/*
 * Converts a colour from hue, saturation and value to Unity RGB using the six-sector formula.
 */
using UnityEngine;

namespace branoren {
	public static class ColorUtils {

		/// <summary>
		/// Hue in degrees (any value, taken modulo 360), saturation and value 0..1.
		/// </summary>
		public static Color HSVtoRGB(float hue, float saturation, float value) {
			// Negative hues wrap too. For example, -30 gives ((-30 % 360) + 360) % 360 = 330, and
			// 330 / 60 = 5.5, so sector 5 and f 0.5.
			float h = ((hue % 360) + 360) % 360 / 60;
			int sector = Mathf.FloorToInt(h) % 6;
			float f = h - Mathf.FloorToInt(h);

			float p = value * (1 - saturation);
			float q = value * (1 - saturation * f);
			float t = value * (1 - saturation * (1 - f));

			switch(sector) {
				case 0: return new Color(value, t, p);
				case 1: return new Color(q, value, p);
				case 2: return new Color(p, value, t);
				case 3: return new Color(p, q, value);
				case 4: return new Color(t, p, value);
				default: return new Color(value, p, q);
			}
		}
	}
}
