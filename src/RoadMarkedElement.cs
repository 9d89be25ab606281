/*
 * Segment type with two texts. sideWallLabel is stored for the trigger child to show on the side
 * wall. label is written directly into the Canvas/Text UI child. RoadElement.create gives this
 * type no utility pole.
 */
using branoren;

using UnityEngine;
using UnityEngine.UI;

namespace doodleRace
{
	public class RoadMarkedElement : RoadElement
	{
		private string _sideWallLabel = string.Empty;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public RoadMarkedElement() { }
		
		public string sideWallLabel { get { return _sideWallLabel; } set { _sideWallLabel = value; } }
		
		public string label
		{
			set
			{
				// Looked up on every assignment. The Canvas child with its Text must exist.
				Transform canvasTransform = transform.FindChild("Canvas");
				
				Text text = canvasTransform.FindChild("Text").GetComponent<Text>();
				text.text = value;
			}
		}
	}
}
