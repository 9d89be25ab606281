// Stand-in for the Unity engine: Screen, sized by the host.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;

		public static ScreenOrientation orientation
		{
			get { return width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
		}
	}
}
