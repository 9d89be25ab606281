/*
 * Breaks the barrier when the player, its avatar or a wheel enters its trigger, and reports the
 * hit to the active quest first.
 */
using branoren;
using UnityEngine;


namespace doodleRace {
	public class BarrierController : DestructibleObstacle {

		public void OnTriggerEnter(Collider collider) {

			if(collider.CompareTag("Player")
			|| collider.CompareTag("VehicleAvatar")
			|| collider.CompareTag("VehicleWheel")) {
				SettingManager.instance.questTrigger(this);
				explode();
			}
		}
	}
}
