using System;
using System.Collections.Generic;
using UnityEngine;

namespace branoren {
	/// <summary>
	/// Sends "timer" every delay and "timerComplete" after repeatCount ticks (0 repeats forever),
	/// in the manner of ActionScript's Timer. Timers run on unscaled time, so slow motion and pause
	/// do not hold them back.
	/// </summary>
	public class Timer {

		private static readonly List<Timer> _runningTimers = new List<Timer>();
		private static Ticker _ticker;

		private readonly EventListeners _listeners = new EventListeners();

		private readonly float _delay;
		private readonly int _repeatCount;
		private int _currentCount;
		private float _elapsed;
		private bool _running;

		public Timer(int delay, int repeatCount = 0) {
			_delay = delay / 1000.0f;
			_repeatCount = repeatCount;
		}

		public bool running {
			get {
				return _running;
			}
		}

		public void addEventListener(string type, Action<CustomEvent> listener) {
			_listeners.add(type, listener);
		}

		public void removeEventListener(string type, Action<CustomEvent> listener) {
			_listeners.remove(type, listener);
		}

		public void start() {
			if(_running) {
				return;
			}
			_running = true;
			_elapsed = 0;
			_runningTimers.Add(this);

			// One hidden object drives every timer from the frame loop and outlives level loads.
			if(_ticker == null) {
				GameObject tickerObject = new GameObject("Timers");
				UnityEngine.Object.DontDestroyOnLoad(tickerObject);
				_ticker = tickerObject.AddComponent<Ticker>();
			}
		}

		public void stop() {
			_running = false;
			_runningTimers.Remove(this);
		}

		/// <summary>
		/// Stops the timer and zeroes its tick count.
		/// </summary>
		public void reset() {
			stop();
			_currentCount = 0;
		}

		private void tick(float deltaTime) {
			_elapsed += deltaTime;

			while(_running && _elapsed >= _delay) {
				_elapsed -= _delay;
				_currentCount++;

				_listeners.dispatch(this, new CustomEvent("timer"));

				if(_repeatCount > 0 && _currentCount >= _repeatCount) {
					stop();
					_listeners.dispatch(this, new CustomEvent("timerComplete"));
				}
			}
		}

		private class Ticker : MonoBehaviour {
			private void Update() {
				foreach(Timer timer in _runningTimers.ToArray()) {
					timer.tick(Time.unscaledDeltaTime);
				}
			}
		}
	}
}
