/*
 * Road object with a single behaviour. When a collider tagged Player enters its trigger, it
 * reports itself to the setting manager's quest trigger. Other tags are ignored, and the object
 * itself is left in place.
 */
using UnityEngine;

namespace doodleRace
{
	public class PitStopController : ObjectBase
	{
		//===============================================================================
		// public
		//===============================================================================
		
		public PitStopController() { }
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void OnTriggerEnter(Collider collider)
		{
			if(collider.CompareTag("Player"))
			{
				SettingManager.instance.questTrigger(this);
			}
		}
	}
}
