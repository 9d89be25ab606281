// Stand-in for the Unity engine: the runtime that Unity would be. It keeps the objects, sends the
// messages found by name on each MonoBehaviour, and runs the frame loop: pending Starts, fixed
// steps with the trigger check, Update, OnBecameVisible, due Invokes, end-of-frame destroys and
// level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class PendingInvoke
		{
			public MonoBehaviour behaviour;
			public string methodName;
			public float time;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Renderer> renderers = new List<Renderer>();
		internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

		internal static int levelToLoad = -1;
		internal static bool quitRequested;
		internal static Action<int> levelBuilder;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
		static float _fixedTime;

		internal static void register(Component component)
		{
			if(component is MonoBehaviour) behaviours.Add((MonoBehaviour)component);
			else if(component is Collider) colliders.Add((Collider)component);
			else if(component is Renderer) renderers.Add((Renderer)component);
			else if(component is Rigidbody) rigidbodies.Add((Rigidbody)component);
		}

		// --- messages ---------------------------------------------------------

		static MethodInfo findMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if(!_methods.TryGetValue(type, out methods)) _methods[type] = methods = new Dictionary<string, MethodInfo>();

			MethodInfo method;
			if(!methods.TryGetValue(name, out method)) {
				for(Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach(MethodInfo candidate in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						if(candidate.Name == name && candidate.GetParameters().Length <= 1) method = candidate;
					}
				}
				methods[name] = method;
			}
			return method;
		}

		/// <summary>
		/// Calls the named message if the behaviour has it. An exception is printed and the frame
		/// goes on, as Unity does.
		/// </summary>
		internal static void send(MonoBehaviour behaviour, string name, object argument = null)
		{
			MethodInfo method = findMethod(behaviour.GetType(), name);
			if(method == null) return;
			try {
				// A message method returning IEnumerator, such as an IEnumerator Start, only has
				// its enumerator created and dropped here, so its body never runs, where Unity
				// would start it as a coroutine.
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
			} catch(TargetInvocationException e) {
				System.Console.WriteLine("[exception] " + behaviour.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		// --- activation -------------------------------------------------------

		/// <summary>
		/// Brings each behaviour of the hierarchy in line with its active and enabled state: Awake
		/// once when it first becomes active, then OnEnable or OnDisable on each change.
		/// </summary>
		internal static void refresh(GameObject gameObject)
		{
			foreach(Component component in gameObject.components.ToArray()) {
				if(component is MonoBehaviour) refresh((MonoBehaviour)component);
			}
			foreach(Transform child in gameObject.transform.children.ToArray()) refresh(child.gameObject);
		}

		internal static void refresh(MonoBehaviour behaviour)
		{
			if(behaviour.destroyed) return;
			if(behaviour.gameObject.activeInHierarchy && !behaviour.awoken) {
				behaviour.awoken = true;
				send(behaviour, "Awake");
			}
			bool on = behaviour.isActiveAndEnabled && behaviour.awoken;
			if(on && !behaviour.onEnableSent) {
				behaviour.onEnableSent = true;
				send(behaviour, "OnEnable");
			} else if(!on && behaviour.onEnableSent) {
				behaviour.onEnableSent = false;
				send(behaviour, "OnDisable");
			}
		}

		// --- instantiate ------------------------------------------------------

		internal static Object instantiate(GameObject original, Component wanted)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = cloneTree(original, null, map);
			clone.name = original.name + "(Clone)";

			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component) copyFields(pair.Key, pair.Value, map);
			}

			refresh(clone);
			return wanted == null ? clone : map[wanted];
		}

		static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = source.tag;
			clone.setActiveSilently(source.activeSelf);
			if(parent != null) clone.transform.attachSilently(parent);

			map[source] = clone;
			map[source.transform] = clone.transform;

			for(int i = 1; i < source.components.Count; i++) {
				Component component = source.components[i];
				Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.attach(copy);
				map[component] = copy;
			}

			foreach(Transform child in source.transform.children) cloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		/// <summary>
		/// Copies the public and [SerializeField] fields, as Unity's serialization would; references
		/// into the copied hierarchy are pointed at the copies.
		/// </summary>
		static void copyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for(Type type = source.GetType(); type != typeof(Object); type = type.BaseType) {
				foreach(FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if(field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if(!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					if(!serializable(field.FieldType)) continue;
					field.SetValue(target, remap(field.GetValue(source), map));
				}
			}
		}

		static bool serializable(Type type)
		{
			if(type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if(type.IsValueType) return type.Namespace == "UnityEngine";
			if(typeof(Object).IsAssignableFrom(type)) return true;
			if(type.IsArray) return serializable(type.GetElementType());
			// Custom classes and structs marked [Serializable] are not copied, though Unity
			// serializes them; only primitives, enums, strings, UnityEngine structs, Unity objects
			// and arrays or lists of these pass.
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && serializable(type.GetGenericArguments()[0]);
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			Object target;
			if(value is Object && map.TryGetValue((Object)value, out target)) return target;
			if(value is Array) {
				Array array = (Array)((Array)value).Clone();
				for(int i = 0; i < array.Length; i++) array.SetValue(remap(array.GetValue(i), map), i);
				return array;
			}
			if(value is IList) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value) list.Add(remap(item, map));
				return list;
			}
			return value;
		}

		// --- frame loop -------------------------------------------------------

		internal static void runFrame(float deltaTime)
		{
			float scaled = deltaTime * Time.timeScale;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = scaled;
			Time.time += scaled;
			Time.timeSinceLevelLoad += scaled;
			Input.advance();

			for(int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour behaviour = behaviours[i];
				if(!behaviour.started && behaviour.awoken && !behaviour.destroyed && behaviour.isActiveAndEnabled) {
					behaviour.started = true;
					send(behaviour, "Start");
				}
			}

			_fixedTime += scaled;
			// There is no cap on fixed steps per frame, unlike Unity's Time.maximumDeltaTime: a
			// deltaTime of 0.1 s at a fixedDeltaTime of 0.02 runs all five steps, and a longer
			// stall runs more.
			while(Time.fixedDeltaTime > 0 && _fixedTime >= Time.fixedDeltaTime) {
				_fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				sendAll("FixedUpdate");
				foreach(Rigidbody rigidbody in rigidbodies.ToArray()) {
					if(!rigidbody.destroyed && rigidbody.gameObject.activeInHierarchy) rigidbody.move(Time.fixedDeltaTime);
				}
				checkTriggers();
				Time.deltaTime = scaled;
			}

			// No LateUpdate follows, where Unity would send it after Update.
			sendAll("Update");

			// A renderer that stops being visible sends nothing; Unity would send
			// OnBecameInvisible.
			foreach(Renderer renderer in renderers.ToArray()) {
				bool visible = !renderer.destroyed && renderer.isVisible;
				if(visible && !renderer.wasVisible) {
					foreach(MonoBehaviour behaviour in renderer.gameObject.GetComponents<MonoBehaviour>()) send(behaviour, "OnBecameVisible");
				}
				renderer.wasVisible = visible;
			}

			foreach(PendingInvoke invoke in invokes.ToArray()) {
				if(invoke.time <= Time.time && invokes.Remove(invoke) && !invoke.behaviour.destroyed) send(invoke.behaviour, invoke.methodName);
			}

			while(destroyQueue.Count > 0) {
				List<Object> targets = new List<Object>(destroyQueue);
				destroyQueue.Clear();
				destroy(targets);
			}

			if(levelToLoad >= 0) {
				int index = levelToLoad;
				levelToLoad = -1;
				destroy(gameObjects.FindAll(gameObject => gameObject.transform.parent == null && !gameObject.keepOnLoad && !gameObject.isAsset).ConvertAll(gameObject => (Object)gameObject));
				Time.timeSinceLevelLoad = 0;
				// The new level is built right after the old roots are destroyed, and no
				// OnLevelWasLoaded message follows as it would in Unity.
				levelBuilder(index);
			}

			Input.keyDown = KeyCode.None;
		}

		static void sendAll(string name)
		{
			foreach(MonoBehaviour behaviour in behaviours.ToArray()) {
				if(behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled) send(behaviour, name);
			}
		}

		/// <summary>
		/// The application ends: every object is destroyed, as Unity does on quit.
		/// </summary>
		internal static void shutdown()
		{
			// No OnApplicationQuit goes out before the objects are destroyed, unlike Unity, which
			// sends it to the behaviours first.
			destroy(gameObjects.FindAll(gameObject => gameObject.transform.parent == null && !gameObject.isAsset).ConvertAll(gameObject => (Object)gameObject));
		}

		internal static void applicationPause(bool pause)
		{
			foreach(MonoBehaviour behaviour in behaviours.ToArray()) {
				if(behaviour.awoken && !behaviour.destroyed && behaviour.isActiveAndEnabled) send(behaviour, "OnApplicationPause", pause);
			}
		}

		/// <summary>
		/// Two enabled colliders whose boxes begin to overlap, one a trigger and one with a
		/// rigidbody on itself or a parent (not the same one), send OnTriggerEnter to both objects.
		/// </summary>
		static void checkTriggers()
		{
			// Only entering is reported: a pair that stays or parts sends nothing, where Unity
			// also sends OnTriggerStay and OnTriggerExit.
			List<Collider> active = colliders.FindAll(collider => collider.enabled && !collider.destroyed && collider.gameObject.activeInHierarchy);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();

			for(int i = 0; i < active.Count; i++) {
				Rigidbody body = active[i].attachedRigidbody;
				if(body == null) continue;
				for(int j = 0; j < active.Count; j++) {
					Collider a = active[i], b = active[j];
					Rigidbody otherBody = b.attachedRigidbody;
					if(i == j || (!a.isTrigger && !b.isTrigger) || otherBody == body || (otherBody != null && j < i)) continue;
					if(!overlap(a, b)) continue;
					touching.Add((a, b));
					if(!_touching.Contains((a, b))) entered.Add((a, b));
				}
			}
			_touching = touching;

			foreach((Collider a, Collider b) in entered) {
				sendTrigger(a, b);
				sendTrigger(b, a);
			}
		}

		static bool overlap(Collider a, Collider b)
		{
			Vector3 ca, ha, cb, hb;
			a.worldBox(out ca, out ha);
			b.worldBox(out cb, out hb);
			return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
		}

		static void sendTrigger(Collider collider, Collider other)
		{
			if(collider.destroyed) return;
			foreach(MonoBehaviour behaviour in collider.gameObject.GetComponents<MonoBehaviour>()) {
				if(behaviour.awoken) send(behaviour, "OnTriggerEnter", other);
			}
		}

		// --- destroy ----------------------------------------------------------

		/// <summary>
		/// OnDisable and OnDestroy go to every behaviour first; only then are the objects marked
		/// destroyed and taken out.
		/// </summary>
		static void destroy(List<Object> targets)
		{
			List<Component> components = new List<Component>();
			List<Component> single = new List<Component>();
			List<GameObject> objects = new List<GameObject>();
			foreach(Object target in targets) {
				if(target.destroyed) continue;
				if(target is GameObject) collect(((GameObject)target).transform, objects, components);
				else if(!(target is Transform)) single.Add((Component)target);
			}
			components.AddRange(single);

			foreach(Component component in components) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if(behaviour == null) continue;
				if(behaviour.onEnableSent) {
					behaviour.onEnableSent = false;
					send(behaviour, "OnDisable");
				}
				if(behaviour.awoken) send(behaviour, "OnDestroy");
			}

			foreach(Component component in components) {
				component.destroyed = true;
				if(single.Contains(component)) component.gameObject.components.Remove(component);
				if(component is MonoBehaviour) behaviours.Remove((MonoBehaviour)component);
				else if(component is Collider) colliders.Remove((Collider)component);
				else if(component is Renderer) renderers.Remove((Renderer)component);
				else if(component is Rigidbody) rigidbodies.Remove((Rigidbody)component);
			}
			foreach(GameObject gameObject in objects) {
				gameObject.destroyed = true;
				gameObjects.Remove(gameObject);
				Transform parent = gameObject.transform.parent;
				if(parent != null && !parent.destroyed) parent.children.Remove(gameObject.transform);
			}
			invokes.RemoveAll(invoke => invoke.behaviour.destroyed);
		}

		static void collect(Transform transform, List<GameObject> objects, List<Component> components)
		{
			objects.Add(transform.gameObject);
			components.AddRange(transform.gameObject.components);
			foreach(Transform child in transform.children) collect(child, objects, components);
		}
	}
}
