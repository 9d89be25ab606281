/*
 * Shows signs and ads on a wall that tracks the camera along z. pushItem discards any batch still
 * waiting and queues a new one. Arrow, cross and slash signs become three staggered copies; other
 * items are queued singly, and a Reminder also gets a label. Each frame, Update slides shown items
 * in, holds them, slides them out, and pools the front one once it finishes. While the wall is
 * free it moves the waiting batch into view. The first item of a batch keeps the wall busy until
 * it slides past -0.6.
 */
using UnityEngine;

using System.Collections.Generic;

namespace doodleRace
{
	public class SideWallController : MonoBehaviour
	{
		
		public const string SIGN_ARROW = "SignArrow";
		public const string SIGN_CROSS = "SignCross";
		public const string SIGN_SLASH = "SignSlash";
		public const string SIGN_REMINDER = "Reminder";
		public const string AD_OUTOFBRAKES = "AdOutOfBrakes";
		
		private Transform _cameraTransform;
		/// <summary>
		/// Offset of the wall from the camera, recorded in Start. Only its z is reapplied each
		/// frame.
		/// </summary>
		private Vector3 _shift;
		
		private SideWallItem _headObject;
		/// <summary>
		/// Items on display, oldest first.
		/// </summary>
		private List<SideWallItem> _objectList = new List<SideWallItem>();
		
		/// <summary>
		/// Waiting batch, replaced as a whole by each pushItem, so only the newest request waits.
		/// </summary>
		private List<SideWallItem> _objectNextList = new List<SideWallItem>();
		
		/// <summary>
		/// Cleared when a batch starts showing and set again once its head item passes -0.6.
		/// </summary>
		private bool _isSideWallFree = true;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public SideWallController() { }
		
		public void addItem(string name)
		{
			// 5% of requests are swapped for the AdOutOfBrakes item.
			if(Random.value < 0.05f)
				name = AD_OUTOFBRAKES;
			
			pushItem(name);
		}
		
		public void removeItem()
		{
			for(var i = 0; i < _objectList.Count; i++)
			{
				SideWallItem item = _objectList[i];
			}
		}
		
		public void pushItem(string name, string label = "")
		{
			// Items that were queued but never shown go back to the pool.
			if(_objectNextList.Count > 0)
			{
				for(var i = 0; i < _objectNextList.Count; i++)
				{
					SideWallItem item = _objectNextList[i];
					
					branoren.ObjectPool.poolInstance(item.gameObject);
				}
				
				_objectNextList.Clear();
			}
			
			GameObject instance = branoren.ObjectPool.getInstance(name, true);
			instance.transform.parent = transform;
			
			SideWallItem sideWallItem = instance.GetComponent<SideWallItem>();
			
			// SignArrow group styled
			if(name == SIGN_ARROW || name == SIGN_CROSS || name == SIGN_SLASH)
			{
				// first item initial
				sideWallItem.init(0, -1);
				_objectNextList.Add(sideWallItem);
				
				// reamant items delay
				for(var i = 1; i < 3; i++)
				{
					instance = branoren.ObjectPool.getInstance(name, true);
					instance.transform.parent = transform;
					
					sideWallItem = instance.GetComponent<SideWallItem>();
					
					// The copies wait 0.25 s and 0.5 s and get index 0 and 1. The first has index
					// -1, so the offset -gap*index puts the three at +gap, 0 and -gap along z.
					sideWallItem.init(0.25f * i, i - 1);
					
					_objectNextList.Add(sideWallItem);
				}
			}
			
			// common styled
			else
			{
				sideWallItem.init(0, 0);
				
				// push label for reminder
				if(name == SIGN_REMINDER)
					(sideWallItem as SideWallLabelItem).label = label;
				
				_objectNextList.Add(sideWallItem);
			}
		}
		
		//===============================================================================
		// private
		//===============================================================================
		
		private void popItems()
		{
			if(_objectNextList.Count > 0)
			{
				// The first item of the batch becomes the head, and the whole batch moves onto the
				// wall at once.
				_headObject = _objectNextList[0];
				
				_isSideWallFree = false;
				
				while(_objectNextList.Count > 0)
				{
					SideWallItem item = _objectNextList[0];
					_objectList.Add(item);
					
					_objectNextList.RemoveAt(0);
				}
			}
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void Start()
		{
			CameraController camera = DoodleRace.instance.mainCamera;
			_cameraTransform = camera.transform;
			
			_shift = transform.position - _cameraTransform.position;
			
			// Pools children already placed under the wall. The loop always reads index 0, so it
			// ends only once pooling detaches each child.
			while(transform.childCount > 0)
			{
				Transform child = transform.GetChild(0);
				branoren.ObjectPool.poolInstance(child.gameObject);
			}
		}
		
		// inerited from MonoBehaviour
		public void Update()
		{
			for(var i = 0; i < _objectList.Count; i++)
			{
				SideWallItem item = _objectList[i];
				
				// Nothing moves until the item's delay has run out.
				if(item.delayTime > 0)
				{
					item.delayTime -= Time.deltaTime;
				}
				else
				{
					Vector3 localPosition = item.localPosition;
					// lerpPosition runs from 1 to -1, with z = -48*l^3: 1 gives -48, where init
					// starts the item, 0.5 gives -6, 0 gives 0 and -1 gives 48.
					localPosition.z = -48 * Mathf.Pow(item.lerpPosition, 3);
					localPosition.z -= item.gap * item.index;
					item.localPosition = localPosition;
					
					// Once past 0 the item holds while stageTime counts down, then moves on. A
					// stageTime of exactly -1 never resumes. At 0.65 per second, the travel from 1
					// to -1 takes about 3.1 s plus the hold.
					if(item.lerpPosition < 0)
					{
						if(item.stageTime > 0)
						{
							item.stageTime -= Time.deltaTime;
						}
						else if(item.stageTime != -1)
						{
							item.lerpPosition = Mathf.Clamp(item.lerpPosition - 0.65f * Time.deltaTime, -1, 1);
						}
					}
					else
					{
						item.lerpPosition = Mathf.Clamp(item.lerpPosition - 0.65f * Time.deltaTime, -1, 1);
					}
				}
			}
			
			if(_objectList.Count > 0)
			{
				SideWallItem item = _objectList[0];
				
				// Only the front item is checked. The wall frees at -0.6, so the next batch can
				// start before the head leaves.
				if(item == _headObject && item.lerpPosition < -0.6f)
				{
					_isSideWallFree = true;
					_headObject = null;
				}
				
				// The clamp lands exactly on -1, so this equality is reached. At most one item is
				// removed per frame.
				if(item.lerpPosition == -1)
				{
					_objectList.RemoveAt(0);
					branoren.ObjectPool.poolInstance(item.gameObject);
				}
			}
			
			if(_isSideWallFree)
			{
				popItems();
			}
			
			Vector3 position = transform.position;
			// Only z follows the camera, while x and y keep their placed values.
			position.z = _cameraTransform.position.z + _shift.z;
			
			transform.position = position;
		}
	}
}
