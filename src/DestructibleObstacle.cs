/*
 * Swaps a solid obstacle for a set of broken pieces, plays a hit sound, blinks the pieces out and
 * then returns the object to the pool. Awake finds the Solid, Broken and optional BrokenSide and
 * SoundHit children, and wraps each piece in ParticleData. explode starts a timer that Update
 * advances, and OnEnable stops it. OnDisable puts the pieces, collider, sound and children back,
 * so a pooled object comes out whole.
 */
using branoren;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace doodleRace {
	public class DestructibleObstacle : MonoBehaviour {

		[Tooltip("Array of hit sound variations.")]
		public AudioClip[] hits;
		[Tooltip("Delay before hit sound starts playing.")]
		public float hitSoundDelay = 0;

		protected AudioSource _hitAudioSource;

		protected Renderer _solidRenderer;

		protected Transform _solidTransform;
		protected Transform _brokenTransform;
		protected Transform _brokenSideTransform;

		protected Collider _collider;

		protected float _explodeCounter;
		protected float _waveBlinkCounter;

		protected bool _visible;

		protected List<ParticleData> _particleDataList = new List<ParticleData>();

		/// <summary>
		/// These are shared by all obstacles: the seconds before blinking starts, and the chance
		/// that a piece casts a shadow.
		/// </summary>
		public static float durationLife = 4.0f;
		public static float shadowRatio = 0.5f;

		public virtual void explode() {
			if(_collider != null) {
				_collider.enabled = false;
			}
			// Side debris is shown only if the solid was on screen and effects are enabled.
			if(_brokenSideTransform != null && _solidRenderer.isVisible) {
				_brokenSideTransform.gameObject.SetActive(SettingManager.instance.fxEnabled);
			}
			_solidTransform.gameObject.SetActive(false);
			_brokenTransform.gameObject.SetActive(true);

			// Zero starts the timer in Update, while OnEnable's -1 keeps it idle.
			_explodeCounter = 0;
			_waveBlinkCounter = 0;
		}

		public void playExplodeSound() {
			// A non-null clip marks the sound as played, so it starts once per explosion;
			// OnDisable clears it for the next use.
			if(_hitAudioSource != null && _hitAudioSource.clip == null) {
				_hitAudioSource.clip = hits[UnityEngine.Random.Range(0, hits.Length)];
				_hitAudioSource.Play();
			}
		}

// ---------------------------------------------------------------------

// --- MONOBEHAVIOUR INTERFACE ---------------------------------------------

		public virtual void Awake() {

			_collider = GetComponent<Collider>();

			if(transform.FindChild("SoundHit")) {
				_hitAudioSource = transform.FindChild("SoundHit").GetComponent<AudioSource>();
			}

			_solidTransform = transform.FindChild("Solid");
			_brokenTransform = transform.FindChild("Broken");

			_brokenSideTransform = transform.FindChild("BrokenSide");

			_solidRenderer = _solidTransform.GetComponent<Renderer>();

			foreach(Transform child in _brokenTransform) {
				var particleData = new ParticleData(child, UnityEngine.Random.value < shadowRatio);
				_particleDataList.Add(particleData);
			}

			if(_brokenSideTransform != null) {
				foreach(Transform child in _brokenSideTransform) {
					var particleData = new ParticleData(child, UnityEngine.Random.value < shadowRatio);
					_particleDataList.Add(particleData);
				}
			}
		}

		public virtual void OnEnable() {
			_explodeCounter = -1;

			_visible = true;
		}

		public virtual void OnDisable() {
			try {

				for(int i = 0; i < _particleDataList.Count; i++) {

					ParticleData particleData = _particleDataList[i];
					particleData.meshRenderer.enabled = true;

					particleData.reset();
				}

				if(_collider != null) {
					_collider.enabled = true;
				}

				if(_hitAudioSource != null) _hitAudioSource.clip = null;
				_solidTransform.gameObject.SetActive(true);
				_brokenTransform.gameObject.SetActive(false);

				if(_brokenSideTransform != null) {
					_brokenSideTransform.gameObject.SetActive(false);
				}
			} catch(Exception e) {
				// Failures are rethrown with the object's name, so the failing pooled object can
				// be identified.
				throw new UnityException("Unexpected exception in '" + this.name + "' (" + e.Message + ").");
			}
		}

		public virtual void Update() {
			if(_explodeCounter >= 0) {
				_explodeCounter += Time.deltaTime;

				if(_explodeCounter > hitSoundDelay) {
					playExplodeSound();
				}

				if(_explodeCounter > durationLife) {
					_waveBlinkCounter += 5 * Time.deltaTime;
					// Squaring the phase makes the blinks come faster as the counter grows.
					float w = _waveBlinkCounter+ Mathf.PI;
					bool visible = Mathf.Cos(w*w / 2) > 0;

					// Renderers are switched only when visibility changes, not on every frame.
					if(_visible != visible) {
						for(int i = 0; i < _particleDataList.Count; i++) {

							ParticleData particleData = _particleDataList[i];
							particleData.meshRenderer.enabled = visible;
						}

						_visible = visible;
					}

					// The counter grows by 5 per second, so this point comes about 1.8 seconds
					// after blinking starts.
					if(_waveBlinkCounter > 9) {

						ObjectPool.poolInstance(this.gameObject);
					}
				}
			}
		}

	}
}
