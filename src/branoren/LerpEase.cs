namespace branoren {
	/// <summary>
	/// Easing curves over 0..1; each gives exactly 0 at 0 and exactly 1 at 1, which the menus
	/// compare against.
	/// </summary>
	public static class LerpEase {

		/// <summary>
		/// Overshoots past 1 (by about 10 %) before settling back.
		/// </summary>
		public static float easeOutBack(float t) {
			if(t <= 0) return 0;
			if(t >= 1) return 1;

			const float s = 1.70158f;
			t -= 1;
			return t * t * ((s + 1) * t + s) + 1;
		}

		public static float easeInOut(float t) {
			if(t <= 0) return 0;
			if(t >= 1) return 1;

			return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		}
	}
}
