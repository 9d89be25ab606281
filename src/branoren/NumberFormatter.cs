using System.Globalization;

namespace branoren {
	public static class NumberFormatter {

		/// <summary>
		/// Thousands grouped and at most two decimals: 1234.5 gives "1,234.5", 3 gives "3".
		/// </summary>
		public static string format(float number) {
			return number.ToString("#,0.##", CultureInfo.InvariantCulture);
		}
	}
}
