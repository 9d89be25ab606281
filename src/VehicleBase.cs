using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

namespace doodleRace
{
	/// <summary>
	/// A vehicle model: a body with its avatar and the wheels. It is shown on the player's car, in
	/// the market and in the presentation, and brings the world it belongs to.
	/// </summary>
	public class VehicleBase : ObjectBase
	{
		/// <summary>
		/// The worlds; each name is a child of EnvironmentSettings.
		/// </summary>
		public enum EnvironmentType { Day, Night, Autumn, Ocean, Cosmos, SilentPictures }
		
		[Tooltip("The world this vehicle brings.")]
		public EnvironmentType environment;
		[Tooltip("Height of the vehicle above the road.")]
		public float clearence;
		
		/// <summary>
		/// Speed along the road in units per second; the wheels roll with it.
		/// </summary>
		[HideInInspector]
		public float speed;
		
		protected Transform bodyTransform;
		protected Transform avatarTransform;
		protected Renderer avatarRenderer;
		protected Renderer bodyRenderer;
		protected Material[] materials;
		protected Transform[] wheels;
		
		/// <summary>
		/// The part shown only on the road, such as the exhaust.
		/// </summary>
		protected Transform stateRoad;
		
		protected Vector3 _wheelDirection;
		
		private Vector3 _rollDirection = Vector3.back;
		private float _wheelRoll;
		private float _saturation = 1;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public Vector3 wheelDirection { get { return _wheelDirection; } set { _wheelDirection = value; } }
		
		/// <summary>
		/// 0 shows the vehicle grey, 1 in full colour.
		/// </summary>
		public float saturation
		{
			get { return _saturation; }
			set
			{
				_saturation = value;
				
				for(int i = 0; i < materials.Length; i++)
				{
					materials[i].SetFloat("_Saturation", value);
				}
			}
		}
		
		/// <summary>
		/// Turns the wheels toward the steering and rolls them about the axis across the direction
		/// of travel.
		/// </summary>
		public virtual void updateWheels(Vector3 direction, Vector3 acceleration)
		{
			_wheelDirection = acceleration;
			_rollDirection = direction;
			
			Quaternion roll = Quaternion.AngleAxis(_wheelRoll, Vector3.Cross(Vector3.up, direction));
			
			for(int i = 0; i < wheels.Length; i++)
			{
				wheels[i].localRotation = Quaternion.AngleAxis(25 * _wheelDirection.x, Vector3.up) * roll;
			}
		}
		
		/// <summary>
		/// Shown standing in the market or the presentation: no road parts, shadows as asked.
		/// </summary>
		public void marketState(bool shadowsEnabled)
		{
			speed = 0;
			stateRoad.gameObject.SetActive(false);
			
			foreach(Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				renderer.shadowCastingMode = shadowsEnabled ? ShadowCastingMode.On : ShadowCastingMode.Off;
			}
		}
		
		// inherited from ObjectBase
		public override void roadState()
		{
			saturation = 1;
			stateRoad.gameObject.SetActive(true);
			
			foreach(Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				renderer.shadowCastingMode = ShadowCastingMode.On;
			}
		}
		
		// inherited from ObjectBase
		public override void poolState()
		{
			speed = 0;
		}
		
		//===============================================================================
		// event handling
		//===============================================================================
		
		// inerited from ObjectBase
		public override void OnEnable()
		{
			base.OnEnable();
			
			bodyTransform = transform.FindChild("Body");
			avatarTransform = bodyTransform.FindChild("Avatar");
			
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();
			
			materials = new [] { avatarRenderer.material, bodyRenderer.material };
			
			List<Transform> wheelList = new List<Transform>();
			foreach(Transform child in transform)
			{
				if(child.CompareTag("VehicleWheel")) wheelList.Add(child);
			}
			wheels = wheelList.ToArray();
			
			stateRoad = transform.FindChild("StateRoad");
		}
		
		// inerited from MonoBehaviour
		public virtual void Update()
		{
			// A wheel of radius 0.4 turns 143 degrees for each unit travelled.
			_wheelRoll = (_wheelRoll + speed * 143 * Time.deltaTime) % 360;
			
			updateWheels(_rollDirection, _wheelDirection);
		}
	}
}
