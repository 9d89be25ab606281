/*
 * Base for market list items: it keeps the item's index, availability and selection, links it to
 * its MarketController and grows it from zero to 0.55 scale once a subclass has made its content
 * model.
 */
using UnityEngine;
using branoren;

namespace doodleRace {
public class MarketItemRenderer:MonoBehaviourProxy {	
	private Vector3 _itemScale				= new Vector3(0.55f, 0.55f, 0.55f);
	private int _index						= 0;
	private bool _isAvailable				= false;
	private bool _selected					= false;
	
	private MarketController _parentList;
	protected Transform contentTransform	= null;
	
	protected float _lerp					= -1;
	protected float _angleIncrement;
	protected float _angle;
	
	public MarketItemRenderer () {
	
	}
	
	public int index		{ get { return _index; } }
	
	public bool isAvailable {
		get { return _isAvailable; }
		set { _isAvailable = value; }
	}
	
	public bool selected {
		get { return _selected; }
		set { _selected = value; }
	}
	
	/// <summary>
	/// Also reparents the item under the controller.
	/// </summary>
	public MarketController parentList {
		get { return _parentList; }
		set {
			_parentList						= value;
			transform.parent				= value.transform;
		}
	}
	
	/// <summary>
	/// Resets a pooled instance to scale zero, available and clickable, so it grows in again.
	/// </summary>
	public virtual void init (int index, string vehicleName) {
		_index								= index;
		
		_angleIncrement						= 0.5f;
		_angle								= 90.0f;
		
		isAvailable							= true;
		
		mouseEnabled						= true;
		getCollider().enabled				= true;
		
		transform.localPosition				= Vector3.zero;
		transform.localRotation				= Quaternion.identity;
		transform.localScale				= Vector3.zero;
	}
	
	/// <summary>
	/// Pools only the content model; close pools the renderer itself.
	/// </summary>
	public virtual void destroy () {
		if (contentTransform) 	ObjectPool.poolInstance(contentTransform.gameObject);
		
		contentTransform						= null;
		
		_parentList								= null;
		
		_selected								= false;
	}
	
	public virtual void OnBecameVisible () {
	}
	
	//	update
	public virtual void Update () {
		// Growth waits until content exists and eases at 14 per second.
		if (contentTransform) {
			transform.localScale			= Vector3.Lerp(transform.localScale, _itemScale, 14.0f * Time.deltaTime);
		}
	}
}
}
