/*
 * Extends MenuBar for the end-of-run screen by choosing which of its buttons to show and which to
 * pulse. In tutorial mode it pulses the start button and hides sharing and the leaderboard.
 * Otherwise it shows the share button for the current platform, and accentShareButton can pulse
 * that button after a delay.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using branoren;

namespace doodleRace {
	public class FinishMenuBar : MenuBar {
		public bool isTutorialMode;

		private Transform shareButtonTransform;

		/// <summary>
		/// Picks the platform share button if show has not already done so. It then pulses it once
		/// after the given delay, because accent() without repeat restarts the elapsed counter at
		/// 0.
		/// </summary>
		public void accentShareButton(float delay = 0) {
			if(shareButtonTransform == null) {
				Transform androidShareButtonTransform = this.layoutTransform.FindChild("ShareAndroidButton");
				Transform iosShareButtonTransform = this.layoutTransform.FindChild("ShareIOSButton");

				if(Application.platform == RuntimePlatform.Android) {
					shareButtonTransform = androidShareButtonTransform;

				} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
					shareButtonTransform = iosShareButtonTransform;

				} else {
					// for debug purposes
					shareButtonTransform = iosShareButtonTransform;
				}
			}

			ElementAccentuator accentuator = this.shareButtonTransform.GetComponent<ElementAccentuator>();
			accentuator.delay = delay;
			accentuator.interval = Single.MaxValue;
			accentuator.accent();
		}

		public override void show(float delay = 0) {
			base.show(delay);
			if(this.isTutorialMode) {
				// accent
				Transform startButtonTransform = this.layoutTransform.FindChild("StartGameButton");
				ElementAccentuator startGameAccentuator = startButtonTransform.GetComponent<ElementAccentuator>();
				startGameAccentuator.delay = 1.5f;
				startGameAccentuator.interval = 0;
				// With repeat set, the elapsed counter is preset to 1.5, so the pulse starts
				// immediately and restarts right after each cycle.
				startGameAccentuator.accent(true);
			}

			// avoid accent
			Transform leaderboardButtonTransform = this.layoutTransform.FindChild("LeaderboardButton");
			Transform androidShareButtonTransform = this.layoutTransform.FindChild("ShareAndroidButton");
			Transform iosShareButtonTransform = this.layoutTransform.FindChild("ShareIOSButton");

			// Both share buttons are hidden first so that, at most, the one chosen for this
			// platform becomes visible.
			androidShareButtonTransform.gameObject.SetActive(false);
			iosShareButtonTransform.gameObject.SetActive(false);

			if(Application.platform == RuntimePlatform.Android) {
				shareButtonTransform = androidShareButtonTransform;
				
			} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				shareButtonTransform = iosShareButtonTransform;
				
			} else {
				// for debug purposes
				shareButtonTransform = iosShareButtonTransform;

			}
			
			// Sharing and the leaderboard appear only outside tutorial mode.
			shareButtonTransform.gameObject.SetActive(this.isTutorialMode == false);
			leaderboardButtonTransform.gameObject.SetActive(this.isTutorialMode == false);
		}
	}
}
