/*
 * One sign on the side wall, holding the timing state that SideWallController advances each frame.
 * init returns it to the start of its path: delay, series index, lerpPosition 1, stage time copied
 * from showTime, and local position at z -48 with no rotation. Both init arguments come from the
 * controller's pushItem.
 */
using UnityEngine;

namespace doodleRace
{
	public class SideWallItem : MonoBehaviour
	{
		[Tooltip("How long item shows on stage.")]
		public float showTime;
		
		[Tooltip("Space between elements of one series.")]
		public float gap;
		
		[HideInInspector]
		public int	index;
		
		[HideInInspector]
		public float delayTime;
		
		[HideInInspector]
		public float stageTime;
		
		[HideInInspector]
		public bool isHideEventTriggered;
		
		[HideInInspector]
		public float lerpPosition;
		
		public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }
		
		//===============================================================================
		// public
		//===============================================================================
		
		public virtual void init(float delayTime, int index)
		{
			this.delayTime = delayTime;
			this.index = index;
			
			lerpPosition = 1;
			stageTime = showTime;
			
			// z -48 is where the controller's formula places lerpPosition 1, so the item starts
			// without a jump.
			transform.localPosition = new Vector3(-0.036f, 0, -48);
			transform.localRotation = Quaternion.identity;
		}
	}
}
