/*
 * Cup bonus pickup that bobs and pulses on the road until touched. A Player or VehicleAvatar
 * contact clears the obstacle manager's bonus flag, reports to the quest trigger, adds multiplier
 * cups at its position and plays the pickup sound. A VehicleWheel contact only destroys it. If it
 * is disabled while its collider is still enabled, the manager's bonus sequence is reset and its
 * bonus flag cleared.
 */
using UnityEngine;

namespace doodleRace
{
	public class BonusController : DestructibleObstacle
	{
		
		/// <summary>
		/// Number of cups handed to addCups on collection.
		/// </summary>
		private int _multiplier;
		private Transform _modelTransform;
		private AudioSource _bonusAdd;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public BonusController() { }
		
		public int multiplier
		{
			get { return _multiplier; }
			set { _multiplier = value; }
		}
		
		public override void explode()
		{
			// fix orientation
			_brokenTransform.localPosition = _solidTransform.localPosition;
			_brokenTransform.localScale = _solidTransform.localScale;
			
			// Position and scale are copied before the base explode runs, so the broken model
			// matches the solid one.
			base.explode();
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void OnTriggerEnter(Collider collider)
		{
			
			if(collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel"))
			{
				if(collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar"))
				{
					ObstacleManager obstacleManager = DoodleRace.instance.obstacleManager;
					obstacleManager.hasBonus = false;
					
					SettingManager.instance.questTrigger(this);
					
					DoodleRace.instance.addCups(multiplier, transform.position);
					
					_bonusAdd.Play();
				}
				
				// All three tags explode it, so a wheel contact removes the bonus without awarding
				// cups.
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
			try
			{
				// Only with the collider still enabled does disabling reset the bonus sequence and
				// clear the flag.
				if(_collider.enabled)
				{
					ObstacleManager obstacleManager = DoodleRace.instance.obstacleManager;
					obstacleManager.resetBonusSequence();
					
					obstacleManager.hasBonus = false;
				}
			}
			catch(System.Exception e)
			{
				// Any failure is rethrown as a UnityException naming this object. In that case
				// base.OnDisable is not reached.
				throw new UnityException("Unexpected exception in '" + name + "' (" + e.Message + ").");
			}
			
			base.OnDisable();
		}
		
		// inerited from MonoBehaviour
		public override void Update()
		{
			base.Update();
			
			Vector3 modelPosition = _modelTransform.localPosition;
			// Height swings between 0 and 0.4 around 0.2 at 14 radians per second, a period of
			// about 0.45 s.
			modelPosition.y = 0.2f + Mathf.Sin(Time.timeSinceLevelLoad * 14) * 0.2f;
			
			Vector3 scale = _modelTransform.localScale;
			// The PI shift puts x opposite to y. When y scale is at its peak of 1.0, x and z are
			// at 0.8, and the reverse.
			scale.x = 0.9f + Mathf.Sin(Mathf.PI + Time.timeSinceLevelLoad * 14) * 0.1f;
			scale.y = 0.9f + Mathf.Sin(Time.timeSinceLevelLoad * 14) * 0.1f;
			scale.z = scale.x;
			
			_modelTransform.localPosition = modelPosition;
			_modelTransform.localScale = scale;
		}
	}
}
