using System;
using System.Collections.Generic;

namespace branoren {
	/// <summary>
	/// The listener lists of one dispatcher, by event type, shared by MonoBehaviourDispatcher and
	/// Timer.
	/// </summary>
	internal class EventListeners {

		private readonly Dictionary<string, List<Action<CustomEvent>>> _listeners = new Dictionary<string, List<Action<CustomEvent>>>();

		public void add(string type, Action<CustomEvent> listener) {
			List<Action<CustomEvent>> list;
			if(!_listeners.TryGetValue(type, out list)) {
				list = new List<Action<CustomEvent>>();
				_listeners[type] = list;
			}
			// A listener is added once, however often it is registered.
			if(!list.Contains(listener)) {
				list.Add(listener);
			}
		}

		public void remove(string type, Action<CustomEvent> listener) {
			List<Action<CustomEvent>> list;
			if(_listeners.TryGetValue(type, out list)) {
				list.Remove(listener);
			}
		}

		public bool has(string type) {
			List<Action<CustomEvent>> list;
			return _listeners.TryGetValue(type, out list) && list.Count > 0;
		}

		/// <summary>
		/// Calls the listeners registered when the dispatch began, so a listener may remove itself
		/// or others while being called.
		/// </summary>
		public void dispatch(object target, CustomEvent customEvent) {
			customEvent.target = target;

			List<Action<CustomEvent>> list;
			if(_listeners.TryGetValue(customEvent.type, out list)) {
				foreach(Action<CustomEvent> listener in list.ToArray()) {
					listener(customEvent);
				}
			}
		}
	}
}
