// Stand-in for the Unity engine: GameObject, with activation messages as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;

		bool _activeSelf = true;

		/// <summary>
		/// Any string is taken as a tag, where Unity throws for a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.gameObjects.Add(this);
			attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach(Type type in components) {
				if(type != typeof(RectTransform)) AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return _activeSelf && (parent != null ? parent.gameObject.activeInHierarchy : !isAsset);
			}
		}

		internal void setActiveSilently(bool value)
		{
			_activeSelf = value;
		}

		public void SetActive(bool value)
		{
			if(_activeSelf == value) return;
			_activeSelf = value;
			Engine.refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		/// <summary>
		/// Finds an active object by name or by path from a root ("MainMenu/StartMenuBar").
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Split(new[] { '/' }, 2);
			foreach(GameObject gameObject in Engine.gameObjects) {
				if(gameObject.transform.parent == null && gameObject.name == names[0] && gameObject.activeInHierarchy) {
					if(names.Length == 1) return gameObject;
					Transform child = gameObject.transform.FindChild(names[1]);
					if(child != null && child.gameObject.activeInHierarchy) return child.gameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			// A message that no behaviour answers is silently dropped, where Unity's default
			// SendMessageOptions.RequireReceiver logs an error.
			foreach(Component component in components.ToArray()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if(behaviour != null && behaviour.isActiveAndEnabled) Engine.send(behaviour, methodName);
			}
		}

		public T GetComponent<T>()
		{
			foreach(Component component in components) {
				if(component is T && !component.destroyed) return (T)(object)component;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach(Component component in components) {
				if(component is T && !component.destroyed) result.Add((T)(object)component);
			}
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			collect(this, includeInactive, result);
			return result.ToArray();
		}

		static void collect<T>(GameObject gameObject, bool includeInactive, List<T> result)
		{
			if(!includeInactive && !gameObject.activeInHierarchy) return;
			result.AddRange(gameObject.GetComponents<T>());
			foreach(Transform child in gameObject.transform) collect(child.gameObject, includeInactive, result);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			attach(component);
			if(component is MonoBehaviour) Engine.refresh(this);
			return component;
		}

		internal void attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			Engine.register(component);
		}
	}
}
