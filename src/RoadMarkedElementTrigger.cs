/*
 * Trigger placed under a marked road segment. When a Player collider enters, it reads the parent
 * segment's sideWallLabel and pushes a Reminder item with that text onto the side wall.
 */
using UnityEngine;

namespace doodleRace
{
	public class RoadMarkedElementTrigger : MonoBehaviour
	{
		//===============================================================================
		// public
		//===============================================================================
		
		public RoadMarkedElementTrigger() { }
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void OnTriggerEnter(Collider collider)
		{
			if(collider.CompareTag("Player"))
			{
				// Must sit directly under a RoadMarkedElement, since the component is fetched from
				// the parent on each entry.
				RoadMarkedElement roadMarkedElement = transform.parent.GetComponent<RoadMarkedElement>();
				
				SideWallController sideWall = DoodleRace.instance.sideWall;
				sideWall.pushItem(SideWallController.SIGN_REMINDER, roadMarkedElement.sideWallLabel);
			}
		}
	}
}
