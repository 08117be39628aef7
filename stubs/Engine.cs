// Stand-in for the Unity player's loop (not part of Unity's API): the scenes that the host registers
// in build order, scene loads, and frames in Unity's order. The example and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>One fixed step, and one frame, of scaled time.</summary>
		public const float step = 0.02f;
		public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static readonly List<Object> doomed = new List<Object>();
		internal static int? nextLevel;
		static bool loading;
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double until)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Starts the game afresh: scene 0 is loaded.</summary>
		public static void Start() {
			foreach (GameObject go in objects.ToArray())
				Kill(go);
			routines.Clear();
			doomed.Clear();
			nextLevel = null;
			quit = false;
			Time.now = 0;
			Time.timeScale = 1;
			Input.EndFrame(true);
			Physics2D.Reset();
			Load(0);
		}

		/// <summary>Takes a hierarchy built in a scene out of the world, as an asset to instantiate.</summary>
		public static GameObject Prefab(GameObject go) {
			go.live = false;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				Prefab(child.gameObject);
			return go;
		}

		/// <summary>Objects not kept by DontDestroyOnLoad go, the scene is built, then Awake and OnLevelWasLoaded.</summary>
		static void Load(int index) {
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.keep)
					Kill(go);
			Application.loadedLevel = index;
			loading = true;
			scenes[index].build();
			loading = false;
			foreach (GameObject go in objects.ToArray())
				Wake(go);
			foreach (GameObject go in objects.ToArray())
				SendAll(go, "OnLevelWasLoaded", index);
		}

		public static void Step() {
			Time.now += step * Time.timeScale;
			for (var pending = Pending(); pending.Count > 0; pending = Pending())
				foreach (MonoBehaviour behaviour in pending) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			if (Time.timeScale > 0) {
				Broadcast("FixedUpdate");
				Physics2D.Simulate(step);
			}
			Broadcast("Update");
			foreach (var r in routines.ToArray()) {
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (Time.now + 1e-6 >= r.until) {
					routines.Remove(r);
					Run(r.owner, r.routine);
				}
			}
			Broadcast("LateUpdate");
			Broadcast("TweenUpdate");
			foreach (GameObject go in doomed.OfType<GameObject>().ToArray())
				Kill(go);
			doomed.Clear();
			if (nextLevel is int level) {
				nextLevel = null;
				Load(level);
			}
			Input.EndFrame();
		}

		static List<MonoBehaviour> Pending() => objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken && !b.started).ToList();

		static void Broadcast(string message) {
			foreach (GameObject go in objects.ToArray())
				SendAll(go, message);
		}

		/// <summary>To the started behaviours of an active object; OnLevelWasLoaded also to those not started yet.</summary>
		internal static void SendAll(GameObject go, string message, object arg = null) {
			if (!go.live || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				if (behaviour.started || behaviour.awoken && message == "OnLevelWasLoaded")
					Send(behaviour, message, arg);
		}

		/// <summary>Messages are found by name, private methods too; an exception is logged and the frame goes on.</summary>
		static void Send(MonoBehaviour behaviour, string message, object arg = null) {
			MethodInfo method = Method(behaviour.GetType(), message);
			try {
				method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}

		internal static MethodInfo Method(Type type, string name) {
			if (!methods.TryGetValue((type, name), out MethodInfo method))
				methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method;
		}

		/// <summary>Awake, once, for the behaviours of a live object active in the hierarchy and of its children.</summary>
		internal static void Wake(GameObject go) {
			if (loading || !go.live || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				if (!behaviour.awoken) {
					behaviour.awoken = true;
					Send(behaviour, "Awake");
				}
			foreach (Transform child in go.transform.children.ToArray())
				Wake(child.gameObject);
		}

		/// <summary>Runs a coroutine to its next yield; WaitForSeconds counts scaled time.</summary>
		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			try {
				if (routine.MoveNext())
					routines.Add((owner, routine, Time.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			} catch (Exception e) {
				Debug.Log(e);
			}
		}

		static void Kill(GameObject go) {
			go.destroyed = true;
			go.live = false;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				Kill(child.gameObject);
		}

		/// <summary>Copies a hierarchy with its components' public fields (all fields of the stand-ins);
		/// references into the copied hierarchy point at the copies. Awake runs at once.</summary>
		internal static GameObject Clone(GameObject original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (f.IsPublic || t.Assembly == typeof(Engine).Assembly)
								f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			Wake(copy);
			return copy;
		}

		static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(parent == null ? from.name + "(Clone)" : from.name) { tag = from.tag, layer = from.layer, active = from.active };
			map[from] = go;
			map[from.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = from.transform.localPosition;
			go.transform.localScale = from.transform.localScale;
			go.transform.eulerAngles = from.transform.eulerAngles;
			foreach (Component c in from.components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in from.transform.children)
				Copy(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o && map.TryGetValue(o, out Object copy))
				return copy;
			if (value is Object[] array) {
				var copies = (Object[])array.Clone();
				for (int i = 0; i < copies.Length; i++)
					copies[i] = (Object)Remap(copies[i], map);
				return copies;
			}
			return value;
		}
	}
}
