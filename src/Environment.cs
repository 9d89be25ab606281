/*
 * Manages one scene environment's pair of directional lights and the ambient colour, and switches
 * its game object on and off. On the first activation it caches the colour and intensity the
 * lights were authored with. When switched from another environment, it copies that environment's
 * current light values, and Update then blends back to the cached values and to this environment's
 * ambient colour. With no previous environment, the ambient colour applies at once and no blend
 * runs. Subclasses may override activate, deactivate and fxEnabled to add effects.
 */
using System;

using UnityEngine;

namespace doodleRace
{
	public class Environment : MonoBehaviour
	{
		/// <summary>
		/// Prefab base name used to pool and place roadside decorations; EnvironmentSettings
		/// reloads pools when this differs between environments.
		/// </summary>
		public string roadDecoration = "Bush";
		public Color ambientLight = Color.white;
		
		/// <summary>
		/// Looked up on first activate from the children named DirLight and DirLightShadows; the
		/// null check on _dirLightLight acts as the once-only flag.
		/// </summary>
		Light _dirLightLight;
		Light _dirLightShadowsLight;
		
		/// <summary>
		/// Authored values captured before any blend overwrites the lights; they are the targets
		/// Update lerps toward.
		/// </summary>
		Color _dirLightColor;
		Color _dirLightShadowsColor;
		
		float _dirLightIntensity;
		float _dirLightShadowsIntensity;
		
		/// <summary>
		/// Blend progress from 0 to 1; -1 means no transition is running.
		/// </summary>
		float _lerp = -1.0f;
		float _lerpIncrement;
		
		/// <summary>
		/// Source of the blend's start values, read every frame while blending.
		/// </summary>
		Environment _prevEnvironment;


		public bool isActivated { get { return gameObject.activeSelf; } }


		/// <summary>
		/// Does nothing in the base; overriding setters decide what the flag toggles.
		/// </summary>
		public virtual bool fxEnabled { set {} }


		public virtual void activate(Environment environment)
		{
			gameObject.SetActive(true);
			
			// Caching must come before the copy below, or the captured targets would be the
			// previous environment's values.
			if (_dirLightLight == null)
			{
				Transform dirLightLight = transform.FindChild("DirLight");
				Transform dirLightShadowsLight = transform.FindChild("DirLightShadows");
				
				_dirLightLight = dirLightLight.GetComponent<Light>();
				_dirLightShadowsLight = dirLightShadowsLight.GetComponent<Light>();
				
				_dirLightColor = _dirLightLight.color;
				_dirLightShadowsColor = _dirLightShadowsLight.color;
				
				_dirLightIntensity = _dirLightLight.intensity;
				_dirLightShadowsIntensity = _dirLightShadowsLight.intensity;
			}
			
			// Start from the previous environment's current lighting so the switch shows no jump.
			if (environment != null)
			{
				_dirLightLight.color = environment._dirLightLight.color;
				_dirLightShadowsLight.color = environment._dirLightShadowsLight.color;
				
				_dirLightLight.intensity = environment._dirLightLight.intensity;
				_dirLightShadowsLight.intensity = environment._dirLightShadowsLight.intensity;
				
				// At 3.5 per second the blend finishes in about 1 / 3.5 ≈ 0.29 s.
				_lerpIncrement = 3.5f;
				_lerp = 0.0f;
				
				_prevEnvironment = environment;
			}
			else
			{
				RenderSettings.ambientLight = ambientLight;
			}
		}
		
		
		public virtual void deactivate()
		{
			gameObject.SetActive(false);
		}
		
		
		virtual public void Update()
		{
			if (_lerp != -1.0f)
			{
				// Clamp01 makes _lerp land exactly on 1.0, which the equality check below needs in
				// order to stop the blend.
				_lerp = Mathf.Clamp01(_lerp + _lerpIncrement * Time.deltaTime);
				
				_dirLightLight.color = Color.Lerp(_prevEnvironment._dirLightLight.color, _dirLightColor, _lerp);
				_dirLightShadowsLight.color = Color.Lerp(_prevEnvironment._dirLightShadowsLight.color, _dirLightShadowsColor, _lerp);
				
				_dirLightLight.intensity = Mathf.Lerp(_prevEnvironment._dirLightLight.intensity, _dirLightIntensity, _lerp);
				_dirLightShadowsLight.intensity = Mathf.Lerp(_prevEnvironment._dirLightShadowsLight.intensity, _dirLightShadowsIntensity, _lerp);
				
				// Ambient blends from the previous environment's ambientLight field, not from the
				// current RenderSettings value.
				RenderSettings.ambientLight = Color.Lerp(_prevEnvironment.ambientLight, ambientLight, _lerp);
				
				if (_lerp == 1.0f)
				{
					_lerp = -1.0f;
				}
			}
		}
	}
}
