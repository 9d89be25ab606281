/*
 * Power-up pickup that bobs and pulses like the other road pickups. A Player contact clears the
 * shared hasOnRoad flag, activates the player's power-up, reports to the quest trigger and plays
 * the sound. VehicleAvatar and VehicleWheel contacts only explode it. Disabling it while its
 * collider is enabled also clears hasOnRoad.
 */
using UnityEngine;

namespace doodleRace
{
	public class PowerUpController : DestructibleObstacle
	{
		
		/// <summary>
		/// Static, shared by all power-up instances. This class only ever sets it to false.
		/// </summary>
		public static bool hasOnRoad = false;
		
		private Transform _modelTransform;
		private AudioSource _bonusAdd;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public override void explode()
		{
			// fix orientation
			_brokenTransform.localPosition = _solidTransform.localPosition;
			_brokenTransform.localScale = _solidTransform.localScale;
			
			base.explode();
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void OnTriggerEnter(Collider collider)
		{
			
			// use car if it was detected
			if(collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel"))
			{
				// Only the Player tag grants the power-up. Other accepted tags destroy it for
				// nothing.
				if(collider.CompareTag("Player"))
				{
					hasOnRoad = false;
					
					PlayerController player = DoodleRace.instance.player;
					player.activatePowerUp();
					
					SettingManager.instance.questTrigger(this);
					
					_bonusAdd.Play();
				}
				
				explode();
			}
		}
		
		// inerited from MonoBehaviour
		public override void Awake()
		{
			base.Awake();
			
			_modelTransform = _solidTransform.FindChild("Model");
			_bonusAdd = transform.FindChild("Sound").GetComponent<AudioSource>();
		}
		
		// inerited from MonoBehaviour
		public override void 	OnDisable()
		{
			if(_collider.enabled)
			{
				hasOnRoad = false;
			}
			
			base.OnDisable();
		}
		
		// inerited from MonoBehaviour
		public override void Update()
		{
			base.Update();
			
			Vector3 modelPosition = _modelTransform.localPosition;
			// Height oscillates between 0 and 0.4. The scale lines below keep x and z in opposite
			// phase to y, between 0.8 and 1.0.
			modelPosition.y = 0.2f + Mathf.Sin(Time.timeSinceLevelLoad * 14) * 0.2f;
			
			Vector3 scale = _modelTransform.localScale;
			scale.x = 0.9f + Mathf.Sin(Mathf.PI + Time.timeSinceLevelLoad * 14) * 0.1f;
			scale.y = 0.9f + Mathf.Sin(Time.timeSinceLevelLoad * 14) * 0.1f;
			scale.z = scale.x;
			
			_modelTransform.localPosition = modelPosition;
			_modelTransform.localScale = scale;
		}
	}
}
