// Stand-in for the Unity engine: colliders and rigidbodies. The only physics is the trigger check
// of the frame loop and the motion that the game's own forces give (no gravity).
namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent) {
					Rigidbody rigidbody = t.GetComponent<Rigidbody>();
					if(rigidbody != null) return rigidbody;
				}
				return null;
			}
		}

		internal virtual void worldBox(out Vector3 center, out Vector3 half)
		{
			center = transform.position;
			half = Vector3.zero;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void worldBox(out Vector3 center, out Vector3 half)
		{
			center = transform.TransformPoint(this.center);
			Vector3 scaled = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			half = new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z));
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			angularVelocity += change(torque, mode);
		}

		/// <summary>
		/// The change of velocity, for a body of mass 1.
		/// </summary>
		static Vector3 change(Vector3 force, ForceMode mode)
		{
			return mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
		}

		internal void move(float deltaTime)
		{
			if(isKinematic) return;
			if(velocity.sqrMagnitude > 0) transform.position = transform.position + velocity * deltaTime;
			float turn = angularVelocity.magnitude;
			if(turn > 0) transform.rotation = Quaternion.AngleAxis(turn * deltaTime * 180 / Mathf.PI, angularVelocity) * transform.rotation;
		}
	}
}
