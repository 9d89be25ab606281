// Stand-in for the Unity engine: Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();

		Transform _parent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Loops over a copy of the children, so reparenting during a foreach skips no child,
		/// unlike Unity's enumerator, which indexes the live children.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;

			if(_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if(parent != null) parent.children.Add(this);

			if(worldPositionStays) {
				this.position = position;
				this.rotation = rotation;
				localScale = parent == null ? scale : divide(scale, parent.lossyScale);
			}

			Engine.refresh(gameObject);
		}

		internal void attachSilently(Transform parent)
		{
			_parent = parent;
			parent.children.Add(this);
		}

		/// <summary>
		/// A direct child by name, or a path of names ("Icon/Arrow"); inactive children are found
		/// too.
		/// </summary>
		public Transform FindChild(string name)
		{
			string[] names = name.Split(new[] { '/' }, 2);
			foreach(Transform child in children) {
				if(child.name == names[0]) return names.Length == 1 ? child : child.FindChild(names[1]);
			}
			return null;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// A plain product of local scales, so it differs from Unity's when a rotated child
			// sits under a non-uniformly scaled parent.
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(target.position - position, worldUp);
		}

		static Vector3 divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Plain stored fields here; in Unity, setting them moves the rectangle's corners relative
		/// to its anchors.
		/// </summary>
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}
}
