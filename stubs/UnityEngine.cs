// Stand-in for the Unity engine (namespace UnityEngine): the objects, life cycle, Invoke, coroutines,
// time, input, PlayerPrefs, scene loading, plain box physics and the other engine parts that the
// game's scripts call, run frame by frame by a host through Engine. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		static int ids;
		internal int id = ++ids;
		internal bool destroyed;
		public string name;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object o) { Engine.doomed.Add(o); }
		public static void DontDestroyOnLoad (Object o) { Engine.kept.Add(o as GameObject ?? ((Component)o).gameObject); }

		public static Object Instantiate (Object original) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var clone = Copy(source, map);
			foreach (var o in map.Values)
				Relink(o, map);
			clone.transform.parentT = null;
			clone.name = source.name + "(Clone)";
			Engine.Activate(clone);
			return (Object)map[original];
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// The copy gets Awake and OnEnable before it is moved, so they see the original's
			// place. Unity places the copy before Awake.
			var clone = Instantiate(original);
			var t = clone as GameObject != null ? ((GameObject)clone).transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		static GameObject Copy (GameObject source, Dictionary<object, object> map) {
			var clone = (GameObject)source.MemberwiseClone();
			clone.id = ++ids;
			map[source] = clone;
			Engine.objects.Add(clone);
			foreach (var c in source.components) {
				var k = (Component)c.MemberwiseClone();
				k.id = ++ids;
				if (k is MonoBehaviour m)
					m.awake = m.started = false;
				map[c] = k;
			}
			foreach (var t in source.transform.children)
				Copy(t.gameObject, map);
			return clone;
		}

		// References into the copied hierarchy point at the copies; lists and materials are copied.
		static void Relink (object o, Dictionary<object, object> map) {
			for (var type = o.GetType(); type != typeof(object); type = type.BaseType) {
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var v = f.GetValue(o);
					if (v == null)
						continue;
					if (map.TryGetValue(v, out var copy))
						f.SetValue(o, copy);
					else if (v is Material material)
						f.SetValue(o, new Material { color = material.color });
					else if (v is IList list && v.GetType().IsGenericType) {
						var l = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in list)
							l.Add(e != null && map.TryGetValue(e, out var c) ? c : e);
						f.SetValue(o, l);
					}
				}
			}
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Engine.Activate(this);
			// Deactivation here only ends coroutines of objects now inactive and sends no
			// OnDisable, unlike Unity, which calls OnDisable on each enabled script.
			if (was && !value)
				Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		public T GetComponent<T> () where T : Component {
			foreach (var c in components)
				if (c is T t)
					return t;
			return null;
		}

		/// <summary>
		/// Searches inactive objects too, unlike Unity's default, which skips them.
		/// </summary>
		public T GetComponentInChildren<T> () where T : Component {
			var found = GetComponent<T>();
			foreach (var t in transform.children)
				found = found ?? t.gameObject.GetComponentInChildren<T>();
			return found;
		}

		public T AddComponent<T> () where T : Component, new() {
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy)
				Engine.Wake(m);
			return c;
		}

		public static GameObject Find (string name) {
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}

		/// <summary>
		/// A name that no script on the object has is ignored here, where Unity's default logs an
		/// error.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour m)
					Engine.Call(m, methodName, value);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable here, unlike Unity.
		/// Engine.Frame reads it only before Start and Update.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		public void Invoke (string methodName, float time) {
			if (Engine.Method(GetType(), methodName) == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else
				Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.now + time });
		}

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.Run(this, routine, null); }
		public Coroutine StartCoroutine (string methodName, object value = null) {
			return Engine.Run(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}
		public void StopCoroutine (string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent {
			get { return parentT; }
			set {
				var p = position;
				var r = rotation;
				if (parentT != null)
					parentT.children.Remove(this);
				parentT = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint (Vector3 p) {
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Translate (float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void LookAt (Vector3 target) {
			var d = target - position;
			rotation = Quaternion.Euler((float)(-Math.Asin(d.y / d.magnitude) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}

		public IEnumerator GetEnumerator () { return children.ToList().GetEnumerator(); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) { return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z); }
		static Quaternion Axis (float ax, float ay, float az, float degrees) {
			float s = (float)Math.Sin(degrees * Math.PI / 360), c = (float)Math.Cos(degrees * Math.PI / 360);
			return new Quaternion(ax * s, ay * s, az * s, c);
		}
		public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range (int min, int max) { return random.Next(min, max); }
		public static float Range (float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static Vector3 insideUnitSphere {
			get {
				var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				return v.magnitude <= 1 ? v : insideUnitSphere;
			}
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.WriteLine(message); }
	}

	public static class Time {
		/// <summary>
		/// Engine.Frame sets it to timeScale/60 for every frame, a fixed step, where Unity measures
		/// each frame's real length.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	/// <summary>
	/// A host tap reads as mouse button 0 and as Jump for its one frame, and escape as the Escape
	/// key. Every other button or key reads false here, where Unity reads the device.
	/// </summary>
	public static class Input {
		public static bool GetMouseButtonDown (int button) { return button == 0 && Engine.tap; }
		public static bool GetButtonDown (string buttonName) { return buttonName == "Jump" && Engine.tap; }
		public static bool GetKey (KeyCode key) { return key == KeyCode.Escape && Engine.escape; }
	}

	// Kept in the file that PLAYERPREFS names, else PlayerPrefs.txt in the working directory.
	public static class PlayerPrefs {
		/// <summary>
		/// Holds only ints, unlike Unity's PlayerPrefs, which also keeps floats and strings. Values
		/// reach the file only on Save, which Engine.Quit also calls.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int>();
		internal static string path;
		public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static void Save () { File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value)); }
		internal static void Load () {
			path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
			values.Clear();
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path))
					values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
		}
	}

	public static class Application {
		public static void LoadLevel (string name) { Engine.nextScene = name; }
		public static void Quit () { Engine.quit = true; }
		public static void OpenURL (string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Handheld {
		public static void Vibrate () { Console.WriteLine("Vibrate"); }
	}

	public static class Social {
		public static void ReportScore (long score, string board, Action<bool> callback) {
			Console.WriteLine("Leaderboard " + board + ": " + score);
			// Reports success at once, with no leaderboard or sign-in behind it; in Unity the
			// result depends on the platform's social service.
			callback(true);
		}
	}

	public class Camera : Behaviour {
		public static Camera main { get { return Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>(); } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool isPlaying;
		public void Play () { isPlaying = true; Console.WriteLine(gameObject.name + " plays"); }
		public void Pause () { isPlaying = false; Console.WriteLine(gameObject.name + " pauses"); }
	}

	public class Animator : Behaviour {
		/// <summary>
		/// Only prints the trigger; no state machine runs, so no animation or state change follows,
		/// unlike Unity's Animator.
		/// </summary>
		public void SetTrigger (string name) { Console.WriteLine(gameObject.name + " animates " + name); }
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystem : Component { }
	public class Texture : Object { }

	// Reads a local file; the texture is null when the file is missing.
	public class WWW {
		public Texture texture;
		/// <summary>
		/// The URL is read as a local path, and read at once, where Unity's WWW fetches the URL
		/// over the network without blocking.
		/// </summary>
		public WWW (string url) {
			if (File.Exists(url))
				texture = new Texture { name = Path.GetFileName(url) };
		}
	}

	/// <summary>
	/// Only a velocity: Engine moves the body by it each frame, with no gravity, mass or push-back
	/// from collisions, unlike Unity, where a Rigidbody falls under gravity by default.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal double at;
		internal int frame;
	}

	// The host's way in: Boot, then one Frame at a time; scenes are built by the host's builder.
	public static class Engine {
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double at; }

		public static List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static List<GameObject> kept = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Action> later = new List<Action>();
		internal static bool tap, escape;
		internal static string nextScene;
		internal static double now;
		static int frame;
		static bool loading;
		static Action<string> build;
		static HashSet<(int, int, bool)> touching = new HashSet<(int, int, bool)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Boot (Action<string> builder, string scene) {
			foreach (var o in objects)
				o.destroyed = true;
			objects.Clear(); kept.Clear(); doomed.Clear(); routines.Clear(); invokes.Clear(); later.Clear(); touching.Clear();
			quit = false;
			Time.timeScale = 1;
			PlayerPrefs.Load();
			FB.Reset();
			build = builder;
			Load(scene);
		}

		// Marks a made object as an asset (a prefab): out of the scene, kept active for Instantiate.
		public static GameObject Asset (GameObject go) {
			objects.Remove(go);
			foreach (var t in go.transform.children)
				Asset(t.gameObject);
			return go;
		}

		public static bool Frame (bool tapped = false, bool escaped = false) {
			tap = tapped;
			escape = escaped;
			frame++;
			Time.deltaTime = Time.timeScale / 60f;
			now += Time.deltaTime;
			var calls = later.ToArray();
			later.Clear();
			foreach (var a in calls)
				a();
			Physics();
			foreach (var m in Scripts())
				if (!m.started && m.enabled && m.gameObject.activeInHierarchy) {
					m.started = true;
					Call(m, "Start");
				}
			foreach (var m in Scripts())
				if (m.started && m.enabled && m.gameObject.activeInHierarchy)
					Call(m, "Update");
			foreach (var i in invokes.Where(i => i.at <= now).ToList()) {
				invokes.Remove(i);
				if (i.owner != null)
					Call(i.owner, i.method);
			}
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && r.frame < frame && r.at <= now && !Step(r))
					routines.Remove(r);
			foreach (var o in doomed)
				Remove(o);
			doomed.Clear();
			if (nextScene != null)
				Load(nextScene);
			return !quit;
		}

		public static void Broadcast (string methodName, object value = null) {
			foreach (var m in Scripts())
				Call(m, methodName, value);
		}

		public static void Quit () {
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		static List<MonoBehaviour> Scripts () {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Load (string scene) {
			nextScene = null;
			foreach (var o in objects.ToArray())
				if (!Kept(o)) {
					o.destroyed = true;
					objects.Remove(o);
				}
			routines.RemoveAll(r => r.owner.gameObject.destroyed);
			int first = objects.Count;
			loading = true;
			build(scene);
			loading = false;
			foreach (var o in objects.Skip(first).ToList())
				if (o.transform.parent == null)
					Activate(o);
		}

		static bool Kept (GameObject o) {
			return kept.Contains(o) || o.transform.parent != null && Kept(o.transform.parent.gameObject);
		}

		static void Remove (Object o) {
			var go = o as GameObject;
			if (go == null) {
				((Component)o).gameObject.components.Remove((Component)o);
				o.destroyed = true;
				return;
			}
			go.transform.parent = null;
			foreach (var t in go.transform.children.ToList())
				Remove(t.gameObject);
			go.destroyed = true;
			objects.Remove(go);
			kept.Remove(go);
			routines.RemoveAll(r => r.owner.gameObject == go);
		}

		// Awake and OnEnable for the scripts that an activation, a load or Instantiate brings in.
		internal static void Activate (GameObject go) {
			if (loading || !go.activeInHierarchy)
				return;
			foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
				Wake(m);
			foreach (var t in go.transform.children.ToList())
				Activate(t.gameObject);
		}

		internal static void Wake (MonoBehaviour m) {
			if (loading)
				return;
			if (!m.awake) {
				m.awake = true;
				Call(m, "Awake");
			}
			if (m.enabled)
				Call(m, "OnEnable");
		}

		internal static MethodInfo Method (Type type, string name) {
			if (!methods.TryGetValue((type, name), out var method)) {
				for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(f => f.Name == name);
				methods[(type, name)] = method;
			}
			return method;
		}

		// Calls a script's method by name, as Unity's messages do; an exception is printed, as in Unity's console.
		internal static object Call (MonoBehaviour m, string name, object value = null) {
			var method = Method(m.GetType(), name);
			try {
				return method?.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
				return null;
			}
		}

		internal static Coroutine Run (MonoBehaviour owner, IEnumerator routine, string name) {
			var r = new Coroutine { owner = owner, routine = routine, name = name };
			if (!owner.gameObject.activeInHierarchy)
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
			else if (routine != null && Step(r))
				routines.Add(r);
			return r;
		}

		static bool Step (Coroutine r) {
			try {
				if (!r.routine.MoveNext())
					return false;
			} catch (Exception e) {
				Console.WriteLine(e);
				return false;
			}
			var wait = r.routine.Current as WaitForSeconds;
			r.frame = frame;
			r.at = wait == null ? 0 : now + wait.seconds;
			return true;
		}

		// Moves the bodies in steps of at most 0.1 units, so that fast walls can't pass through.
		static void Physics () {
			var bodies = objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList();
			if (bodies.Count == 0)
				return;
			int steps = Math.Max(1, (int)Math.Ceiling(bodies.Max(b => b.velocity.magnitude) * Time.deltaTime / 0.1f));
			for (int s = 0; s < steps; s++) {
				foreach (var b in bodies)
					b.transform.position += b.velocity * (Time.deltaTime / steps);
				Contacts();
			}
		}

		/// <summary>
		/// Sends only Enter messages, only between boxes under Rigidbodies, and tests a turned box
		/// by its axis-aligned bounds. Unity also sends Stay and Exit, reports a body touching a
		/// static collider and tests the turned box itself.
		/// </summary>
		static void Contacts () {
			var boxes = new List<(BoxCollider box, Rigidbody body, Vector3 min, Vector3 max)>();
			foreach (var o in objects)
				foreach (var c in o.components)
					if (c is BoxCollider box && box.enabled && o.activeInHierarchy) {
						var body = Body(o);
						if (body != null)
							boxes.Add(Bounds(box, body));
					}
			var touched = new HashSet<(int, int, bool)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					var a = boxes[i];
					var b = boxes[j];
					if (a.body == b.body || a.max.x <= b.min.x || b.max.x <= a.min.x || a.max.y <= b.min.y || b.max.y <= a.min.y || a.max.z <= b.min.z || b.max.z <= a.min.z)
						continue;
					bool trigger = a.box.isTrigger || b.box.isTrigger;
					var key = (Math.Min(a.body.id, b.body.id), Math.Max(a.body.id, b.body.id), trigger);
					if (!touched.Add(key) || touching.Contains(key) || !a.body.gameObject.activeInHierarchy || !b.body.gameObject.activeInHierarchy)
						continue;
					if (trigger) {
						a.body.gameObject.SendMessage("OnTriggerEnter", b.box);
						b.body.gameObject.SendMessage("OnTriggerEnter", a.box);
					} else {
						a.body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.body.gameObject });
						b.body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.body.gameObject });
					}
				}
			touching = touched;
		}

		static Rigidbody Body (GameObject o) {
			return o.GetComponent<Rigidbody>() ?? (o.transform.parent == null ? null : Body(o.transform.parent.gameObject));
		}

		static (BoxCollider, Rigidbody, Vector3, Vector3) Bounds (BoxCollider box, Rigidbody body) {
			var t = box.transform;
			var e = Vector3.Scale(box.size, t.lossyScale) * 0.5f;
			var r = t.rotation;
			var ax = r * new Vector3(e.x, 0, 0);
			var ay = r * new Vector3(0, e.y, 0);
			var az = r * new Vector3(0, 0, e.z);
			var half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			var c = t.TransformPoint(box.center);
			return (box, body, c - half, c + half);
		}
	}
}
