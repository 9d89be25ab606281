// Stand-in for the Unity engine: the UI components the game reads and sets (UnityEngine.UI), the
// event system and UnityEvent. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }

		public void Invoke()
		{
			foreach(UnityAction listener in _listeners.ToArray()) listener();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach(UnityAction<T0> listener in _listeners.ToArray()) listener(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();

		/// <summary>
		/// UI buttons are pressed through their onClick here, never by a screen touch, so a touch is
		/// never over a UI element.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId = -1) { return false; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public readonly Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Toggle : Selectable
	{
		public readonly Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

		[SerializeField]
		bool _isOn;

		/// <summary>
		/// A change tells the listeners, as Unity's toggle does.
		/// </summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if(_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
