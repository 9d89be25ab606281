/*
 * Base for pooled road objects. It stores a string state and caches the object's collider,
 * rigidbody and mesh renderer on the first enable. The transform properties pass straight through
 * to the local transform.
 */
using branoren;
using UnityEngine;

namespace doodleRace {
	public class ObjectBase : MonoBehaviourDispatcher {

		public const string STATE_INDEFINITE = "indefinite";

		[SerializeField]
		private string _state = STATE_INDEFINITE;

		/// <summary>
		/// Subclasses may override this to react when the state changes.
		/// </summary>
		public virtual string state {
			get {
				return _state;
			}
			set {
				_state = value;
			}
		}

		protected Collider _collider;

		private MeshRenderer _meshRenderer;

		protected Rigidbody _rigidbody;

		protected bool _isInitialized;

		public Vector3 localPosition {
			get {
				return transform.localPosition;
			}
			set {
				transform.localPosition = value;
			}
		}

		public Quaternion localRotation {
			get {
				return transform.localRotation;
			}
			set {
				transform.localRotation = value;
			}
		}

		public Vector3 localScale {
			get {
				return transform.localScale;
			}
			set {
				transform.localScale = value;
			}
		}

		public MeshRenderer meshRenderer {
			get {
				return _meshRenderer;
			}
		}

		/// <summary>
		/// Prepares the object to go back into the pool.
		/// </summary>
		public virtual void poolState() {
		}

		/// <summary>
		/// Prepares the object for the road.
		/// </summary>
		public virtual void roadState() {
		}

		public virtual void OnEnable() {

			// The lookups run only once, and later enables of a pooled object reuse them. A
			// component that is absent is cached as null.
			if(!_isInitialized) {
				_collider = GetComponent<Collider>();

				_rigidbody = GetComponent<Rigidbody>();

				_meshRenderer = GetComponent<MeshRenderer>();

				_isInitialized = true;
			}
		}
	}
}
