/*
 * Booster pickup that bobs and pulses like the cup bonus. Only a Player contact collects it: the
 * shared hasOnRoad flag is cleared, the quest trigger fires, the booster is added under this
 * object's name at its position, and the sound plays. VehicleAvatar and VehicleWheel contacts just
 * explode it. Disabling it while its collider is still enabled also clears hasOnRoad.
 */
using UnityEngine;

namespace doodleRace
{
	public class BoostController : DestructibleObstacle
	{
		
		/// <summary>
		/// Static, so it is shared by every boost instance. This class only ever sets it to false.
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
				// Unlike the cup bonus, a VehicleAvatar contact here explodes the boost without
				// any reward.
				if(collider.CompareTag("Player"))
				{
					hasOnRoad = false;
					
					SettingManager.instance.questTrigger(this);
					
					// The GameObject name is what identifies the booster to addBooster.
					DoodleRace.instance.addBooster(name, transform.position);
					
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
			// Same bobbing as the other pickups: height 0 to 0.4, with x and z scale opposite to y
			// between 0.8 and 1.0.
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
