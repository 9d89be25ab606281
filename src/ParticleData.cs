/*
 * Wraps one broken piece of an obstacle and records its starting local position. It also sets the
 * piece's shadows, and reset puts the transform and rigidbody back to that start.
 */
using branoren;
using UnityEngine;
using UnityEngine.Rendering;

namespace doodleRace {
	public class ParticleData {

		private Transform _transform;

		private Vector3 _localPosition;

		public MeshRenderer meshRenderer;
		public Rigidbody rigidbody;

		/// <summary>
		/// Returns the piece's current position, not the one saved at construction.
		/// </summary>
		public Vector3 localPosition {
			get {
				return _transform.localPosition;
			}
		}

		public ParticleData(Transform transform, bool shadowEnabled) {
			_transform = transform;
			_localPosition = transform.localPosition;

			meshRenderer = transform.GetComponent<MeshRenderer>();
			rigidbody = _transform.GetComponent<Rigidbody>();

			if(shadowEnabled) {
				meshRenderer.shadowCastingMode = ShadowCastingMode.On;
			} else {
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
			}

			// Pieces never receive shadows; only shadow casting is chosen per piece.
			meshRenderer.receiveShadows = false;
		}

		public void reset() {
			_transform.localPosition = _localPosition;
			_transform.localRotation = Quaternion.identity;
			_transform.localScale = Vector3.one;

			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
		}
	}
}
