// Stand-in for the Prime31 Etcetera plug-in: local notifications, kept in a list and printed.
using System.Collections.Generic;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static readonly List<AndroidNotificationConfiguration> _scheduled = new List<AndroidNotificationConfiguration>();

		public static void scheduleNotification(AndroidNotificationConfiguration config)
		{
			_scheduled.Add(config);
			System.Console.WriteLine("[notifications] scheduled in " + config.secondsFromNow + " s: " + config.title + " - " + config.subtitle);
		}

		public static void cancelAllNotifications()
		{
			System.Console.WriteLine("[notifications] cancelled all (" + _scheduled.Count + ")");
			_scheduled.Clear();
		}
	}
}
