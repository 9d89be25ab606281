/*
 * Schedules and cancels Android local notifications through a single lazily created instance that
 * wraps EtceteraAndroid. scheduleNotification turns an absolute time into a delay in seconds from
 * now, then hands a configuration to the plugin. cancelNotifications clears everything the plugin
 * has scheduled.
 */
using UnityEngine;
using doodleRace;
using Prime31;
using System;





namespace doodleRace
{
    public class LocalNotificationDecorator
    {
        private LocalNotificationDecorator()
        {
            
        }



        private static LocalNotificationDecorator _instance = null;
        public static LocalNotificationDecorator instance {
            get { 
                if(_instance == null)
                {  
                    _instance = new LocalNotificationDecorator();
                }
                return _instance;
            }
        }

        
        
        public void cancelNotifications()
        {
            Console.trace("cancelNotifications()");
            
            EtceteraAndroid.cancelAllNotifications();
        }




        public void resetAppIconBudgeNumber()
        {
        }






        public void registerNotifications()
        {
        }
        
        
        
        
        
        public void scheduleNotification(string title, string text, DateTime date, int identifier = 1)
        {
            Console.trace("scheduleNotification(): " + date);
            DateTime localDate = DateTime.Now;
            
            // The delay is date minus DateTime.Now, truncated to whole seconds. A date 90.7 s
            // ahead gives 90, and a past date gives a negative value. Subtract ignores
            // DateTimeKind, so date is treated as local time.
            TimeSpan difference = date.Subtract(localDate);
            int differeceSeconds = (int)difference.TotalSeconds;
            Console.trace("differeceSeconds = " + differeceSeconds);
            
            
            AndroidNotificationConfiguration config = new AndroidNotificationConfiguration(differeceSeconds, title, text, title);
            config.smallIcon= "notify_icon_small";
            config.sound = true;
            config.vibrate = false;
            EtceteraAndroid.scheduleNotification(config);
        }
    }
}
