// Stand-in for the Unity engine: Object. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		string _name = string.Empty;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static void Destroy(Object obj)
		{
			if(obj != null) Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
			// Unlike Unity, which keeps only root objects and warns when given a child, this stub
			// marks the child's whole root hierarchy to be kept.
			gameObject.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			if(original is Component) return (T)(Object)Engine.instantiate(((Component)(Object)original).gameObject, (Component)(Object)original);
			return (T)(Object)Engine.instantiate((GameObject)(Object)original, null);
		}

		/// <summary>
		/// The components of type T on active objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach(GameObject gameObject in Engine.gameObjects.ToArray()) {
				if(gameObject.activeInHierarchy) result.AddRange(gameObject.GetComponents<T>());
			}
			return result.ToArray();
		}

		static bool isNull(Object obj)
		{
			return (object)obj == null || obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if(isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return !isNull(obj);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
