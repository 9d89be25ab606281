// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[System.NonSerialized]
		GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
			internal set { _gameObject = value; }
		}

		public Transform transform { get { return _gameObject.transform; } }

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField]
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if(_enabled == value) return;
				_enabled = value;
				if(this is MonoBehaviour) Engine.refresh((MonoBehaviour)(object)this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableSent;

		public void Invoke(string methodName, float time)
		{
			// The call runs from Engine's frame loop once Time.time reaches the due time; a name
			// with no such method is silently skipped, where Unity logs an error.
			Engine.invokes.Add(new Engine.PendingInvoke() { behaviour = this, methodName = methodName, time = Time.time + time });
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.invokes.Exists(invoke => invoke.behaviour == this && invoke.methodName == methodName);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(invoke => invoke.behaviour == this && invoke.methodName == methodName);
		}
	}
}
