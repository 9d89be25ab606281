/*
 * Pulses the alpha of a child "Active" image between 0 and 1 to draw attention to an element. It
 * optionally waits a delay and loops until stop is called. A delay of -1 means wait indefinitely,
 * and accent restarts the cycle.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using branoren;

namespace doodleRace {
	public class ElementAccentuator : MonoBehaviour {
		public float delay = 0;
		public float interval = 0;

		private float _x;

		private float _delay;
		private float _interval;

		private bool _isLooped = true;

		private Transform _activeStateTransform;
		private Image _activeStateImage;

		public void accent(bool isRepeat = false) {
			this._x = 0;

			this._delay = 0;
			this._interval = 0;

			if(isRepeat) {
				this._delay = this.delay;
			}
		}
		public void stop() {
			this._isLooped = false;
		}

		public void OnEnable() {
			// init states
			this._activeStateImage.color = new Color(1, 1, 1, 0);
		}

		public void Awake() {
			this._activeStateTransform = transform.FindChild("Active");
			this._activeStateImage = this._activeStateTransform.GetComponent<Image>();
		}

		public void Start() {
			// The sentinel is turned into an unreachable delay here, after Awake, so inspector
			// values stay as set.
			if(this.delay == -1) this.delay = Single.MaxValue;

			this.accent();
		}

		public void Update() {
			if(this._delay < this.delay) {
				this._delay += Time.deltaTime;

			} else if(this._activeStateImage != null) {
				if(this._x < 10) {
					// x rises 4 per second, so one cycle (x from 0 to 10) takes 2.5 seconds.
					this._x = Mathf.Clamp(this._x + 4f * Time.deltaTime, 0, 10);

					// At x=0 this gives 0.5·sin(1.5π)+0.5 = 0, and at x=1 it gives 1. The sine
					// repeats every 2 units of x, so each cycle is five fade-in/fade-out pulses.
					float a = 0.5f * Mathf.Sin(Mathf.PI * (1.5f + this._x)) + 0.5f;
					Color color = new Color(1, 1, 1, a);
					this._activeStateImage.color = color;

				} else if(this._isLooped) {
					// accent(true) presets the elapsed delay to the full delay, so later cycles
					// start with no wait.
					this.accent(true);
				}
			}
		}
	}
}
