using System;
using UnityEngine;

namespace branoren {
	/// <summary>
	/// A MonoBehaviour that sends events to listeners, in the manner of ActionScript's
	/// EventDispatcher.
	/// </summary>
	public class MonoBehaviourDispatcher : MonoBehaviour {

		private readonly EventListeners _listeners = new EventListeners();

		public void addEventListener(string type, Action<CustomEvent> listener) {
			_listeners.add(type, listener);
		}

		public void removeEventListener(string type, Action<CustomEvent> listener) {
			_listeners.remove(type, listener);
		}

		public bool hasEventListener(string type) {
			return _listeners.has(type);
		}

		public void dispatchEvent(CustomEvent customEvent) {
			_listeners.dispatch(this, customEvent);
		}
	}
}
