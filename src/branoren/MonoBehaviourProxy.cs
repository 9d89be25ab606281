using UnityEngine;

namespace branoren {
	/// <summary>
	/// A dispatcher for objects tapped on screen: a tap on its collider sends "click" while
	/// mouseEnabled is set.
	/// </summary>
	public class MonoBehaviourProxy : MonoBehaviourDispatcher {

		public bool mouseEnabled = true;

		public Vector3 localPosition {
			get {
				return transform.localPosition;
			}
			set {
				transform.localPosition = value;
			}
		}

		public Collider getCollider() {
			return GetComponent<Collider>();
		}

		public void OnMouseUpAsButton() {
			if(mouseEnabled) {
				dispatchEvent(new CustomEvent("click"));
			}
		}
	}
}
