// Stand-in for the Prime31 Etcetera plug-in: what one local notification shows, and when.
namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string smallIcon;
		public bool sound;
		public bool vibrate;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}
}
