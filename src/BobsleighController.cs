/*
 * Vehicle variant with two avatar models, no wheels and a particle trail. OnEnable finds the Body,
 * Avatar and Avatar_2 children and gathers their three materials. roadState takes the particle
 * system from stateRoad, records its offset and moves it out from under the vehicle. poolState
 * reattaches it and drops the reference. While a reference is held, Update restarts the particles
 * whenever speed is positive and keeps them at the parent's position plus that offset.
 */
using UnityEngine;

namespace doodleRace
{
	public class BobsleighController : VehicleBase
	{
		private Transform avatar_2_Transform;
		private Renderer avatar_2_Renderer;
		
		private ParticleSystem _particles;
		private Vector3 _particleLocalPosition;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public BobsleighController() { }
		
		// inerited from VehicleBase
		public override void OnEnable()
		{
			base.OnEnable();
			
			// setup
			bodyTransform = transform.FindChild("Body");
			
			avatarTransform = bodyTransform.FindChild("Avatar");
			avatar_2_Transform = bodyTransform.FindChild("Avatar_2");
			
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			avatar_2_Renderer = avatar_2_Transform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();
			
			// Collects the materials of all three renderers, so both avatars are covered along
			// with the body.
			materials = new [] { avatarRenderer.material, avatar_2_Renderer.material, bodyRenderer.material };
			
			// Empty array, because the sled has no wheel transforms.
			wheels = new Transform[0];
		}
		
		// inherited from VehicleBase
		public override void Update()
		{
			base.Update();
			
			if(_particles != null)
			{
				if(speed > 0 && _particles.isStopped)
				{
					_particles.Play();
				}
				
				_particles.transform.localPosition = transform.parent.localPosition + _particleLocalPosition;
			}
		}
		
		// inherited from ObjectBase
		public override void poolState()
		{
			// Puts the particle object back under the vehicle so it returns to the pool together
			// with it. The null afterwards stops Update from moving it.
			stateRoad.SetParent(transform);
			
			_particles = null;
		}
		
		// inherited from ObjectBase
		public override void roadState()
		{
			base.roadState();
			
			_particles = stateRoad.GetComponent<ParticleSystem>();
			// The offset is read while stateRoad is still local to the vehicle. Update adds it to
			// the parent's local position.
			_particleLocalPosition = stateRoad.localPosition;
			
			// esacape pool
			stateRoad.SetParent(transform.parent.parent);
		}
		
		// inherited from VehicleBase
		public override void updateWheels(Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels(direction, acceleration);
			
			// Tilts the body 15 degrees per unit of the x wheel direction about the back axis. For
			// example, x 0.5 gives 7.5 degrees.
			bodyTransform.localRotation = Quaternion.AngleAxis(15 * _wheelDirection.x, Vector3.back);
		}
	}
}
