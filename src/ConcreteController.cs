/*
 * Handles a concrete obstacle that the player either smashes with a charged booster or crashes
 * into. Which branch runs depends on the type of the player's current booster and on whether it is
 * charged.
 */
using branoren;
using UnityEngine;
using System;

namespace doodleRace {
	public class ConcreteController : DestructibleObstacle {

		public bool isSolid {
			get {
				// Becomes false once explode has swapped Solid for Broken.
				return _solidTransform.gameObject.activeSelf;
			}
		}

		public void explodeSelf(float forceMultiplier) {
			explode();

			for(int i = 0; i < _particleDataList.Count; i++) {
				ParticleData particleData = _particleDataList[i];

				particleData.meshRenderer.enabled = true;

				Vector3 position = particleData.localPosition;

				Vector3 force = UnityEngine.Random.insideUnitSphere;

				// Each piece is pushed along its local position vector, scaled by forceMultiplier
				// and a random factor from 0.015 to 0.075.
				particleData.rigidbody.AddForce(position * forceMultiplier * UnityEngine.Random.Range(0.015f, 0.075f), ForceMode.Impulse);
				particleData.rigidbody.AddTorque(force, ForceMode.Impulse);
			}
		}

		public void OnTriggerEnter(Collider collider) {

			if(collider.CompareTag("Player")) {
				PlayerController player = DoodleRace.instance.player;

				// Hits while the player is crashed are ignored, and the quest trigger is skipped
				// too.
				if(player.state != "crash") {

					Boost booster = player.booster;
					if(booster is BoostRam && booster.isCharged) {
						booster.activate(player);
						explode();
						DoodleRace.instance.sideWall.addItem("SignSlash");
					} else if(booster is BoostPortal && booster.isCharged) {
						booster.activate(player);
						_collider.enabled = false;
					} else if(booster is BoostExplosive && booster.isCharged) {
						booster.activate(player);
					} else {
						// Without a charged booster, the collider is turned off so this contact
						// fires only once, and the player explodes.
						_collider.enabled = false;
						player.explode(0.5f);
					}
					SettingManager.instance.questTrigger(this);
				}
			}
		}

	}
}
