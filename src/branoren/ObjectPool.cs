using System.Collections.Generic;
using UnityEngine;

namespace branoren {
	/// <summary>
	/// Keeps inactive copies of prefabs by name, so objects are reused instead of created and
	/// destroyed.
	/// </summary>
	public static class ObjectPool {

		private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, List<GameObject>> _instances = new Dictionary<string, List<GameObject>>();

		/// <summary>
		/// Loads the prefab at a Resources path and keeps count inactive copies, named after the
		/// last path segment ("Vehicles/Buggy" gives "Buggy").
		/// </summary>
		public static void poolInstanceFromResourses(string path, int count) {
			string name = path.Substring(path.LastIndexOf('/') + 1);

			GameObject prefab = Resources.Load(path) as GameObject;
			if(prefab == null) {
				throw new UnityException("ObjectPool: no prefab at '" + path + "'.");
			}
			_prefabs[name] = prefab;

			for(int i = 0; i < count; i++) {
				poolInstance(create(name));
			}
		}

		public static bool hasInstance(string name) {
			return _prefabs.ContainsKey(name) || getList(name).Count > 0;
		}

		/// <summary>
		/// Hands out a free copy, taken out of the pool; a new copy of the prefab when none is
		/// free.
		/// </summary>
		public static GameObject getInstance(string name, bool active = false) {
			List<GameObject> list = getList(name);
			GameObject instance;

			if(list.Count > 0) {
				instance = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			} else if(_prefabs.ContainsKey(name)) {
				instance = create(name);
			} else {
				throw new UnityException("ObjectPool: no instance of '" + name + "'.");
			}

			instance.SetActive(active);
			return instance;
		}

		/// <summary>
		/// Takes any object back under its name, inactive and out of its parent.
		/// </summary>
		public static void poolInstance(GameObject instance) {
			instance.SetActive(false);
			instance.transform.SetParent(null, false);

			List<GameObject> list = getList(instance.name);
			if(!list.Contains(instance)) {
				list.Add(instance);
			}
		}

		private static GameObject create(string name) {
			GameObject instance = Object.Instantiate(_prefabs[name]);
			instance.name = name;
			return instance;
		}

		/// <summary>
		/// The free copies of a name; copies destroyed with an old level are dropped.
		/// </summary>
		private static List<GameObject> getList(string name) {
			List<GameObject> list;
			if(!_instances.TryGetValue(name, out list)) {
				list = new List<GameObject>();
				_instances[name] = list;
			}
			list.RemoveAll(instance => instance == null);
			return list;
		}
	}
}
