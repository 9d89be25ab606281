/*
 * Shows one gift box whose model number, picked from 1 to 12 at init, selects the matching pooled
 * GiftBox_ and GiftBoxRigid_ prefabs. After explode, Update waits 0.15 s, then shrinks, shakes and
 * grows the box for about 1.33 s more, and finally swaps the model for a rigid copy that goes to
 * MarketController.explodeGift and a spinning prize under this renderer. The box colour fades with
 * isAvailable, and a _lerp of -1 means no animation is running.
 */
using UnityEngine;
using branoren;

namespace doodleRace {
public class MarketGiftRenderer:MarketItemRenderer {
	/// <summary>
	/// Update walks these in order; Explosion is the final state.
	/// </summary>
	public enum State {
		Reduction			= 0,
		Vibration			= 1,
		Increase			= 2,
		Explosion			= 3
	}
	
	private State _state;
	
	Transform giftTransform;
	
	string _giftName;
	int _giftAmount;
	
	GiftBoxController _content;
	int _giftBoxIndex;
	
	public MarketGiftRenderer () {
		
	}
	
	public State state		{ get { return _state; } }
	public string giftName	{ get { return _giftName; } }
	public int giftAmount	{ get { return _giftAmount; } }
	
	
	public override void init (int index, string vehicleName) {
		base.init(index, vehicleName);

		// The upper bound of Range for ints is exclusive, so the result is 1 to 12.
		_giftBoxIndex = UnityEngine.Random.Range(1, 13);
	}
	
	/// <summary>
	/// Also pools the prize and sets _lerp back to -1, so a reused renderer does not resume an old
	/// animation.
	/// </summary>
	public override void destroy () {
		base.destroy();
		if (giftTransform) ObjectPool.poolInstance(giftTransform.gameObject);
		
		giftTransform	= null;
		_lerp			= -1.0f;
	}
	
	private Vector3 _localScale;
	
	/// <summary>
	/// The negative start gives a 0.15 s wait before shrinking, and the disabled collider keeps the
	/// box from being clicked again.
	/// </summary>
	public void explode (string giftName, int giftAmount) {
		_giftName					= giftName;
		_giftAmount					= giftAmount;

		_lerp						= -0.15f;
		
		_state						= State.Reduction;
		
		_localScale					= Vector3.one;
		
		if (!ObjectPool.hasInstance("GiftBoxRigid_" + _giftBoxIndex)) {
			ObjectPool.poolInstanceFromResourses("Market/GiftBoxRigid_" + _giftBoxIndex, 1);
		}
		
		getCollider().enabled = false;
	}
	
	/// <summary>
	/// The box model is made the first time the renderer is seen, starting fully coloured or grey
	/// to match isAvailable.
	/// </summary>
	public override void OnBecameVisible () {		
		base.OnBecameVisible();
		
		if (contentTransform == null) {
			GameObject giftBoxInstance	= ObjectPool.getInstance("GiftBox_" + _giftBoxIndex, true);
			contentTransform			= giftBoxInstance.transform;

			contentTransform.parent		= transform;
	
			contentTransform.localPosition		= Vector3.zero;
			contentTransform.localRotation		= Quaternion.identity;
			contentTransform.localScale			= Vector3.one;
			
			_content					= contentTransform.GetComponent<GiftBoxController>();
			
			if (isAvailable) {
				_content.saturation		= 1;
			} else {
				_content.saturation		= 0;
			}
		}
	}
	
	public override void Update () {
		base.Update();
		
		if (contentTransform) {
			// Colour fades in at 0.75 per second and out twice as fast.
			if (isAvailable) {
				float saturation	= _content.saturation;
				if (saturation < 1) {
					saturation		= Mathf.Clamp01(saturation + 0.75f * Time.deltaTime);
					
					_content.saturation 	= saturation;
				}
			} else {
				float saturation	= _content.saturation;
				if (saturation > 0) {
					saturation		= Mathf.Clamp01(saturation - 1.5f * Time.deltaTime);
				
					_content.saturation 	= saturation;
				}
			}
		}
		
		if (_lerp != -1.0f) {
			if (_lerp < 0.0f) {
				_lerp					+= Time.deltaTime;
			} else {
				switch (_state) {
					// Scale ((t - 0.5) * 1.6)^4 + 0.6 drops from about 1.01 at t = 0 to about 0.70
					// at 0.15; the clamp lets the equality test hit the bound exactly.
					case State.Reduction:
						_lerp 				= Mathf.Clamp(_lerp + 1.0f * Time.deltaTime, 0.0f, 0.15f);
						
						//	time x scale force factor
						var scaleValue		= Mathf.Pow((_lerp - 0.5f) * 1.6f, 4.0f) + 0.6f;
						_localScale			= new Vector3(scaleValue, scaleValue, scaleValue);
						
						if (_lerp == 0.15f) _state = State.Vibration;
						break;
					case State.Vibration:
						// About 0.93 s of jitter around 0.7.
						_lerp 				= Mathf.Clamp(_lerp + 0.75f * Time.deltaTime, 0.15f, 0.85f);
						
						scaleValue			= 0.7f;
						_localScale			= Vector3.one * scaleValue + UnityEngine.Random.onUnitSphere * 0.2f;
						
						if (_lerp == 0.85f) _state = State.Increase;
						break;
					case State.Increase:
						// Over 0.25 s the same curve climbs from about 0.70 to about 4.02.
						_lerp 				= Mathf.Clamp(_lerp + 2.0f * Time.deltaTime, 0.85f, 1.35f);
						
						//	time x scale force factor
						scaleValue			= Mathf.Pow((_lerp - 0.5f) * 1.6f, 4.0f) + 0.6f;
						_localScale			= new Vector3(scaleValue, scaleValue, scaleValue);
						
						// Ends the animation: the rigid box goes to the controller at this spot
						// and scale, and the prize takes GiftController when an amount was given,
						// or VehicleBase otherwise.
						if (_lerp == 1.35f) {
							_lerp 				= -1.0f;
							_angleIncrement		= 10.0f;
							
							GameObject box		= ObjectPool.getInstance("GiftBoxRigid_" + _giftBoxIndex, true);
							GameObject gift		= ObjectPool.getInstance(_giftName, true);
							
							box.transform.parent	= transform.parent;
							gift.transform.parent	= transform;
							
							if (_giftAmount > 0) {
								GiftController giftController	= gift.GetComponent<GiftController>();
								giftController.amount			= _giftAmount;
							} else {
								VehicleBase vehicle				= gift.GetComponent<VehicleBase>();
								vehicle.marketState(false);
								vehicle.saturation				= 1;
							}
							
							box.transform.localPosition	= transform.localPosition;
							box.transform.localScale	= contentTransform.lossyScale;
							
							gift.transform.localPosition= Vector3.zero;
							gift.transform.localRotation= Quaternion.AngleAxis(_angle, Vector3.up);
							gift.transform.localScale	= Vector3.one * 0.25f;
							
							contentTransform.gameObject.SetActive(false);
							
							parentList.explodeGift(box);
							
							_state						= State.Explosion;
						
							giftTransform				= gift.transform;
						}
						break;
				}
				
				// Eases toward the target so the jitter is smoothed.
				contentTransform.localScale	= Vector3.Lerp(contentTransform.localScale, _localScale, 5.5f * Time.deltaTime);
			}
		}
		
		if (giftTransform) {
			// Spin speed starts at 800 degrees per second and decays to 40, while the prize grows
			// from 0.25 to full size.
			_angleIncrement				= Mathf.Clamp(_angleIncrement - 2.5f * Time.deltaTime, 0.5f, 90.0f);
			_angle						+= _angleIncrement * 80.0f * Time.deltaTime;
			giftTransform.localRotation	= Quaternion.AngleAxis(_angle, Vector3.up);
			
			giftTransform.localScale	= Vector3.Lerp(giftTransform.localScale, Vector3.one, 1.5f * Time.deltaTime);
		}
	}
}
}
