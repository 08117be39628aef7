// Stand-in for the Unity engine (namespace UnityEngine): only the members that the scripts in src/
// and the example call. There is no renderer, no audio and no real physics: boxes move by their
// velocity and report contacts; Engine.cs runs the scenes and frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal virtual bool Dead => false;

		/// <summary>
		/// Only a GameObject can be passed in this stub, and it returns the copy; Unity also takes
		/// a component and then returns the copy's component.
		/// </summary>
		public static Object Instantiate(Object original) => Engine.Clone((GameObject)original);
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
		/// <summary>
		/// Likewise a component here fails the cast, where Unity accepts it and keeps its
		/// GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).transform.root.gameObject.keep = true;

		// A destroyed object equals null, as in Unity.
		static bool IsNull(Object o) => (object)o == null || o.Dead;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, live = true, destroyed, keep;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		internal override bool Dead => destroyed;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Collider2D collider2D => GetComponent<Collider2D>();

		internal T Attach<T>(T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>Awake runs at once, except while a scene is being built.</summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = Attach(new T());
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

		/// <summary>
		/// No OnEnable or OnDisable is sent here, as Unity would; activating only runs any pending
		/// Awake.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			Engine.Wake(this);
		}

		/// <summary>Active objects only.</summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Dead => gameObject.destroyed;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public Camera camera => GetComponent<Camera>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		/// <summary>Runs the named method to its first yield at once.</summary>
		public void StartCoroutine(string methodName, object value = null) {
			var method = Engine.Method(GetType(), methodName);
			Engine.Run(this, (System.Collections.IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }));
		}
	}

	/// <summary>Position is the parent's position plus localPosition; scale and rotation are not inherited.</summary>
	public class Transform : Component {
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Transform parent {
			get => up;
			set {
				Vector3 p = position;
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
				position = p;
			}
		}
		public Transform root => up == null ? this : up.root;
		public Vector3 position {
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}
		/// <summary>
		/// Rotation just adds Euler angles, and Translate moves in world space, ignoring rotation;
		/// Unity's default for both is the object's own space.
		/// </summary>
		public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;
		public void Translate(Vector3 translation) => position = position + translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object other) => other is Rect r && r == this;
		public override int GetHashCode() => (x, y, width, height).GetHashCode();
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
	}

	public static class Random {
		static readonly System.Random source = new System.Random();
		/// <summary>
		/// Unity's float Range can return max; this one never does.
		/// </summary>
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}

	public static class Screen {
		/// <summary>
		/// Fixed sizes; Unity reports the real window.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public static class Time {
		internal static double now;
		public static float time => (float)now;
		/// <summary>0 stops FixedUpdate, physics and WaitForSeconds; Update still runs.</summary>
		public static float timeScale = 1;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Only six keys, and their numeric values differ from Unity's.
	/// </summary>
	public enum KeyCode { Escape, LeftArrow, RightArrow, UpArrow, Space, R }

	/// <summary>Press and Release are the host's: they count from the next frame on.</summary>
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		internal static void EndFrame(bool all = false) {
			down.Clear();
			up.Clear();
			if (all) held.Clear();
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName => Engine.scenes[loadedLevel].name;
		public static int levelCount => Engine.scenes.Count;
		/// <summary>Done at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.nextLevel = index;
		public static void LoadLevel(string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
		public static void Quit() => Engine.quit = true;
	}

	public class Camera : Component {
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main => Engine.objects.FirstOrDefault(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();

		/// <summary>For an orthographic camera: pixels from the screen's bottom left.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			float w = rect.width * Screen.width, h = rect.height * Screen.height, perUnit = h / (2 * orthographicSize);
			Vector3 d = position - transform.position;
			return new Vector3(rect.x * Screen.width + w / 2 + d.x * perUnit, rect.y * Screen.height + h / 2 + d.y * perUnit, d.z);
		}
	}

	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	/// <summary>A box: its transform's position and scale.</summary>
	public class Collider2D : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	public class Collision2D {
		public GameObject gameObject { get; }
		internal Collision2D(GameObject other) { gameObject = other; }
	}

	public struct RaycastHit2D {
		public Transform transform;
	}

	public static class LayerMask {
		// Unity's built-in layers, then the project's own.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Structure" };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Sum(l => 1 << l);
	}

	/// <summary>No gravity and no collision response: bodies move by velocity, and boxes that overlap
	/// or touch get the contact messages.</summary>
	public static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders() =>
			Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Collider2D>()).Where(c => c != null && c.enabled).ToList();

		static bool Near(float a, float b, float size) => Math.Abs(a - b) <= size / 2 + 1e-4f;

		static bool Overlap(Transform a, Transform b) =>
			Near(a.position.x, b.position.x, Math.Abs(a.localScale.x) + Math.Abs(b.localScale.x)) &&
			Near(a.position.y, b.position.y, Math.Abs(a.localScale.y) + Math.Abs(b.localScale.y));

		/// <summary>
		/// No exit messages and no OnCollisionStay2D are ever sent, unlike Unity.
		/// </summary>
		internal static void Simulate(float step) {
			foreach (GameObject go in Engine.objects.ToArray()) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body != null && go.activeInHierarchy)
					go.transform.position = go.transform.position + (Vector3)body.velocity * step;
			}
			List<Collider2D> colliders = Colliders();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (a.rigidbody2D == null && b.rigidbody2D == null || !Overlap(a.transform, b.transform))
						continue;
					now.Add((a, b));
					bool enter = !touching.Contains((a, b));
					if (a.isTrigger || b.isTrigger) {
						if (enter) {
							Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
							Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
						}
						Engine.SendAll(a.gameObject, "OnTriggerStay2D", b);
						Engine.SendAll(b.gameObject, "OnTriggerStay2D", a);
					} else if (enter) {
						Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
						Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
					}
				}
			}
			touching = now;
		}

		/// <summary>The nearest enabled box on the masked layers that the segment meets; none gives a null transform.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			// Only transform is filled in; Unity's hit also gives the point, normal and distance.
			RaycastHit2D hit = default;
			float best = float.MaxValue;
			foreach (Collider2D c in Colliders()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				Vector3 p = c.transform.position, s = c.transform.localScale;
				float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, centre = { p.x, p.y }, half = { Math.Abs(s.x) / 2, Math.Abs(s.y) / 2 };
				float enter = 0, leave = distance;
				for (int axis = 0; axis < 2; axis++) {
					float min = centre[axis] - half[axis], max = centre[axis] + half[axis];
					if (d[axis] == 0) {
						if (o[axis] < min || o[axis] > max) enter = float.MaxValue;
					} else {
						float t1 = (min - o[axis]) / d[axis], t2 = (max - o[axis]) / d[axis];
						enter = Math.Max(enter, Math.Min(t1, t2));
						leave = Math.Min(leave, Math.Max(t1, t2));
					}
				}
				if (enter <= leave && enter < best) {
					best = enter;
					hit.transform = c.transform;
				}
			}
			return hit;
		}

		internal static void Reset() => touching.Clear();
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// AddComponent here doesn't add the required component, as Unity does.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
