/*
 * Side wall item whose text label blinks when it is set. Setting label finds Canvas/Text, writes
 * the text, keeps its colour and starts both counters at 0. init sets the counters back to -1, so
 * a reused item stays still until it receives a label. Update then varies alpha in a quickening
 * wave and restores full alpha when finished.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRace
{
	public class SideWallLabelItem : SideWallItem
	{
		private Transform canvasTransform;
		private Text labelText;
		private Color labelColor;
		
		private float _explodeCounter = -1;
		private float _waveBlinkCounter = -1;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public string label { set {
			
			canvasTransform = transform.FindChild("Canvas");
			
			labelText = canvasTransform.FindChild("Text").GetComponent<Text>();
			labelText.text = value;
			
			labelColor = labelText.color;
			
			_explodeCounter = 0;
			_waveBlinkCounter = 0;
			
		} }
		
		// inherited from SideWallItem
		public override void init(float delayTime, int index)
		{
			base.init(delayTime, index);
			
			// pushItem calls init before assigning the label, so this reset does not cancel the
			// blink.
			_explodeCounter = -1;
			_waveBlinkCounter = -1;
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from MonoBehaviour
		public void Update()
		{
			// blink
			if(_explodeCounter >= 0)
			{
				_explodeCounter += Time.deltaTime;
				
				_waveBlinkCounter += 3.5f * Time.deltaTime;
				float phase = _waveBlinkCounter + Mathf.PI / 2;
				// The phase starts at PI/2 and grows 3.5 per second. Because it is squared inside
				// the cosine, the alpha oscillation gets faster as time goes on.
				labelColor.a = Mathf.Cos(phase * phase * 0.5f);
				
				labelText.color = labelColor;
				
				// Ends once the counter passes 9, about 2.6 s (9/3.5), and alpha is set back to 1.
				if(_waveBlinkCounter > 9)
				{
					labelColor.a = 1;
					labelText.color = labelColor;
					
					_explodeCounter = -1;
				}
			}
		}
	}
}
