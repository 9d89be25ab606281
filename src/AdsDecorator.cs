using UnityEngine;
using doodleRace;

namespace doodleRace
{
	/// <summary>
	/// Lazily created singleton that wraps Heyzap rewarded video ads.
	/// </summary>
	public class AdsDecorator
	{
		//main
		private static AdsDecorator _instance = null;
		public static AdsDecorator instance { get { if (_instance == null) _instance = new AdsDecorator (); return _instance; } }

		private static Heyzap.HZIncentivizedAd.AdDisplayListener displayListener;

		private AdsDecorator ()
		{
		}


		public bool isAvailable ()
		{
			return Heyzap.HZIncentivizedAd.IsAvailable ();
		}

		public void init ()
		{	
			Heyzap.HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID" , Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

			Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
				if (adState.Equals ("show")) {
				// Do something when the ad shows, like pause your game
					Console.trace ("Do something when the ad shows, like pause your game");
				
					// Game audio is muted while the ad plays and is unmuted on hide or failure.
					AudioListener.pause = true;
				}
				if (adState.Equals ("hide")) {
				// Do something after the ad hides itself
					Console.trace ("Do something after the ad hides itself");
				
					AudioListener.pause = false;
				}
				if (adState.Equals ("click")) {
				// Do something when an ad is clicked on
					Console.trace ("Do something when an ad is clicked on");
				}
				if (adState.Equals ("failed")) {
				// Do something when an ad fails to show
					Console.trace ("Do something when an ad fails to show");
				
					AudioListener.pause = false;
				
					MainMenu mainMenu = DoodleRace.instance.mainMenu;
					mainMenu.notifications.restore();
				}
				if (adState.Equals ("available")) {
				// Ad was successfully fetched
					Console.trace ("Do something when an ad has successfully been fetched");
				}
				if (adState.Equals ("fetch_failed")) {
				// Ad did not fetch
					Console.trace ("Do something when an ad did not fetch");
				}
				if (adState.Equals ("incentivized_result_complete")) {
				// The user has watched the entire video and should be given a reward
					Console.trace ("The user has watched the entire video and should be given a reward");
				
					Console.trace ("this(): " + DoodleRace.instance);
				
					// Cups are granted only when the video was watched to the end.
					SettingManager.instance.cups += SettingManager.instance.getAdsReward();
					AnalyticsDecorator.instance.sourceCups("Ads", SettingManager.instance.getAdsReward());
				
					MainMenu mainMenu = DoodleRace.instance.mainMenu;
					// Failure and incomplete views restore the notification instead of showing the
					// reward.
					mainMenu.notifications.show(true);
				
				}
				if (adState.Equals ("incentivized_result_incomplete")) {
				// The user did not watch the entire video and should not be given a reward
					Console.trace ("The user did not watch the entire video and should not be given a reward");
				
				
					MainMenu mainMenu = DoodleRace.instance.mainMenu;
					mainMenu.notifications.restore();
				}
			};

			// The listener is set before fetching so that fetch results reach it.
			Heyzap.HZIncentivizedAd.SetDisplayListener (listener);
			Heyzap.HZIncentivizedAd.Fetch ();
		}

		public void show ()
		{
			Heyzap.HZIncentivizedAd.Show ();
		}

		public void showMediationTestSuite ()
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite ();
		}
	}
}
