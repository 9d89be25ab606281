/*
 * Market list entry that displays a pooled vehicle model. The model fades its saturation to match
 * availability and spins while selected. It is created lazily the first time the entry becomes
 * visible. explode starts a short countdown and preloads a random gift box. When the countdown
 * ends, Update places the box at the entry and passes it to the parent list.
 */
using UnityEngine;

namespace doodleRace
{
	public class MarketVehicleRenderer : MarketItemRenderer
	{
		
		private string _vehicleName;
		private VehicleBase _content;
		/// <summary>
		/// Gift box variant from 1 to 12, since integer Random.Range excludes 13.
		/// </summary>
		private int _giftBoxIndex;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public MarketVehicleRenderer() { }
		
		public string vehicleName { get { return _vehicleName; } }
		
		public void explode()
		{
			// _lerp acts as a timer where -1 means idle. Negative values count up by deltaTime, so
			// -0.25 releases the gift about a quarter second later.
			_lerp = -0.25f;
			_giftBoxIndex = Random.Range(1, 13);
			if(!branoren.ObjectPool.hasInstance("GiftBoxRigid_" + _giftBoxIndex))
				branoren.ObjectPool.poolInstanceFromResourses("Market/GiftBoxRigid_" + _giftBoxIndex, 1);
		}
		
		// override
		
		// inerited from MarketItemRenderer
		public override void init(int index, string vehicleName)
		{
			base.init(index, vehicleName);
			
			_vehicleName = vehicleName;
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public override void OnBecameVisible()
		{
			base.OnBecameVisible();
			
			// The model is created only when none exists, so repeated visibility events reuse the
			// same vehicle.
			if(contentTransform == null)
			{
				if(!branoren.ObjectPool.hasInstance(vehicleName))
					branoren.ObjectPool.poolInstanceFromResourses("Vehicles/" + vehicleName, 1);
				
				// create vehicle model
				GameObject vehicle = branoren.ObjectPool.getInstance(vehicleName, true);
				
				contentTransform = vehicle.transform;
				contentTransform.parent = transform;
				contentTransform.localPosition = Vector3.zero;
				contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
				contentTransform.localScale = Vector3.one;
				
				_content = contentTransform.GetComponent<VehicleBase>();
				
				// set market mode
				_content.marketState(false);
				
				// set initial state
				if(isAvailable)
					_content.saturation = 1;
				else
					_content.saturation = 0;
			}
		}
		
		// inerited from MonoBehaviour
		public override void Update()
		{
			base.Update();
			
			// set availability style of model
			if(contentTransform)
			{
				if(isAvailable)
				{
					float saturation = _content.saturation;
					
					if(saturation < 1)
					{
						// Fades in at 0.75 per second, so from 0 to 1 takes about 1.33 s.
						saturation = Mathf.Clamp01(saturation + 0.75f * Time.deltaTime);
						_content.saturation = saturation;
					}
				}
				else
				{
					float saturation = _content.saturation;
					
					if(saturation > 0)
					{
						// Fades out at 1.5 per second, twice the fade-in speed, so 1 to 0 takes
						// about 0.67 s.
						saturation = Mathf.Clamp01(saturation - 1.5f * Time.deltaTime);
						_content.saturation = saturation;
					}
				}
				
				// set selection style of model
				if(selected)
				{
					// Spin speed eases down by 2.5 per second to a floor of 0.5. The angle
					// advances by that speed times 80 per second, so at the floor the model turns
					// 40 degrees per second.
					_angleIncrement = Mathf.Clamp(_angleIncrement - 2.5f * Time.deltaTime, 0.5f, 90);
					_angle += _angleIncrement * 80 * Time.deltaTime;
					
					contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
					// Scale eases toward 1 each frame.
					contentTransform.localScale = Vector3.Lerp(contentTransform.localScale, Vector3.one, 1.5f * Time.deltaTime);
				}
			}
			
			if(_lerp != -1)
			{
				if(_lerp < 0)
				{
					_lerp += Time.deltaTime;
				}
				else
				{
					// Reset to idle before spawning, so the gift is released only once per
					// explode.
					_lerp = -1;
					
					// explode gift wrapping
					GameObject gift = branoren.ObjectPool.getInstance("GiftBoxRigid_" + _giftBoxIndex, true);
					gift.transform.parent = transform.parent;
					gift.transform.localPosition = transform.localPosition;
					// The gift takes the model's world scale so it matches the visible vehicle.
					gift.transform.localScale = contentTransform.lossyScale;
					
					parentList.explodeGift(gift);
				}
			}
		}
	}
}
