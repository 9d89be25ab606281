namespace branoren {
	/// <summary>
	/// Named debug values, traced while DEBUG is on.
	/// </summary>
	public static class Stats {

		public static bool DEBUG = true;

		public static void setValue(string name, float value) {
			if(DEBUG) {
				Console.trace("stats " + name + " = " + value);
			}
		}
	}
}
