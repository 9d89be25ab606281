/*
 * Drives obstacle chances during the tutorial. redistributeProbabilities sets a per-second change
 * for each chance from the current slide, ignoring x and seed. Update applies those changes every
 * frame and keeps each chance between 0 and 0.5.
 */
using UnityEngine;

namespace doodleRace {
	public class TutorialObstacleManager : ObstacleManager {

		private float concreteDelta;
		private float reductionDelta;
		private float bonusDelta;
		private float oilPuddleDelta;

		public override void redistributeProbabilities(float x, float seed) {
			TutorialPanel panel = DoodleRace.instance.mainMenu.tutorialPanel;

			switch(panel.currentSlide) {

				// Early slides zero every chance and rate, so all chances stay at 0.
				case "":
				case "tutorial_driving":
				case "tutorial_no_brakes": {
					concreteProbability = 0;
					reductionProbability = 0;
					bonusProbability = 0;
					oilPuddleProbability = 0;
					concreteDelta = 0;
					reductionDelta = 0;
					bonusDelta = 0;
					oilPuddleDelta = 0;
					break;
				}

				// The other rates keep their values from earlier slides. At 0.07 per second, the
				// bonus chance climbs from 0 to the 0.5 cap in about 7 seconds.
				case "tutorial_hit_cup": {
					bonusDelta = 0.07f;
					break;
				}

				case "tutorial_hit_barrel": {
					reductionDelta = 0.035f;
					break;
				}

				case "tutorial_hit_obstacle": {
					concreteDelta = 0.035f;
					reductionDelta = -0.005f;
					bonusDelta = -0.005f;
					break;
				}

				// Losing or crashing leaves the current rates as they are.
				case "tutorial_lose":
				case "tutorial_crash": {
					break;
				}
				default: {
					// Every slide name must be handled above, or this throws.
					throw new UnityException("Unhandled tutorial slide: " + panel.currentSlide + ".");
				}
			}
		}

		public void Update() {

			concreteProbability = Mathf.Clamp(concreteProbability + Time.deltaTime * concreteDelta, 0, 0.5f);
			reductionProbability = Mathf.Clamp(reductionProbability + Time.deltaTime * reductionDelta, 0, 0.5f);
			bonusProbability = Mathf.Clamp(bonusProbability + Time.deltaTime * bonusDelta, 0, 0.5f);
			oilPuddleProbability = Mathf.Clamp(oilPuddleProbability + Time.deltaTime * oilPuddleDelta, 0, 0.5f);
		}
	}
}
