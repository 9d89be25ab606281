/*
 * An Environment that adds sepia and noise-and-scratches effects on the main camera while active.
 * Sepia is on whenever this environment is active. Noise follows the global fx setting on
 * activation and any later fxEnabled change. deactivate turns both off. The main camera must carry
 * both components.
 */
using UnityStandardAssets.ImageEffects;
using UnityEngine;

namespace doodleRace
{
	public class SilentPicturesEnvironment : Environment
	{
		override public bool fxEnabled
		{ 
			set
			{
				base.fxEnabled = value;
				
				Camera theCamera = Camera.main;
				NoiseAndScratches noiseAndScratches = theCamera.GetComponent<NoiseAndScratches>();
				SepiaTone sepiaTone = theCamera.GetComponent<SepiaTone>();
				
				noiseAndScratches.enabled = value;
				sepiaTone.enabled = true;
			}
		}
		
		
		override public void activate(Environment environment)
		{
			base.activate(environment);
			
			Camera theCamera = Camera.main;
			NoiseAndScratches noiseAndScratches = theCamera.GetComponent<NoiseAndScratches>();
			SepiaTone sepiaTone = theCamera.GetComponent<SepiaTone>();
			
			noiseAndScratches.enabled = SettingManager.instance.fxEnabled;
			sepiaTone.enabled = true;
		}
		
		
		override public void deactivate()
		{
			base.deactivate();
			
			Camera theCamera = Camera.main;
			NoiseAndScratches noiseAndScratches = theCamera.GetComponent<NoiseAndScratches>();
			SepiaTone sepiaTone = theCamera.GetComponent<SepiaTone>();

			noiseAndScratches.enabled = false;
			sepiaTone.enabled = false;
		}
	}
}
