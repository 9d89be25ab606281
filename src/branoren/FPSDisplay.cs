namespace branoren {
	/// <summary>
	/// Switch of the frame-rate readout; nothing is drawn here.
	/// </summary>
	public static class FPSDisplay {

		public static bool DEBUG = true;
	}
}
