// Stand-in for the Unity engine (namespace UnityEngine), not Unity itself: only the members that the
// scripts in src/ and the player in player/ call. A scene of GameObjects with the scripts' lifecycle,
// coroutines on simulated time (60 frames a second), deferred Destroy, Instantiate of registered
// prefabs, PlayerPrefs kept in a file, a point raycast and an orthographic camera. Nothing is drawn:
// the player prints what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object o)
		{
			if (o) Engine.doomed.Add(o);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be cloned here, and a component argument fails the cast; Unity
			// also accepts a component and returns the matching component of the clone.
			GameObject copy = Engine.Copy((GameObject)(Object)original, null);
			copy.name += "(Clone)";
			if (copy.activeSelf) Engine.Activate(copy);
			return (T)(Object)copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in Engine.objects)
				if (g.live && g.GetComponent<T>() is T found) return found;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, asset;

		public GameObject(string name, params Type[] transformType)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)Add(transformType.Length > 0 ? transformType[0] : typeof(Transform));
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		// In the scene (its root is not a registered asset) and active: the scripts get their calls.
		internal bool live
		{
			get
			{
				Transform root = transform;
				while (root.parent != null) root = root.parent;
				return activeInHierarchy && !root.gameObject.asset && !destroyed;
			}
		}

		internal Component Add(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m) Engine.behaviours.Add(m);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Add(typeof(T));
			if (live && c is Behaviour b) Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found) return found;
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = live;
			active = value;
			if (!was && live) Engine.Activate(this);
			else if (was && !live) Engine.Deactivate(this);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.objects)
			{
				Transform t = parts.Length == 1 ? (g.name == name ? g.transform : null)
					: (g.transform.parent == null && g.name == parts[0] ? g.transform.FindChild(parts[1]) : null);
				if (t != null && t.gameObject.live) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, awoken, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.live) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, null, routine); }

		public void StartCoroutine(string methodName) { StartCoroutine(methodName, null); }

		public void StartCoroutine(string methodName, object value)
		{
			MethodInfo m = GetType().GetMethod(methodName, Engine.Any);
			Engine.StartRoutine(this, methodName, (IEnumerator)m.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null));
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Engine.Routine r in Engine.routines.Where(r => r.owner == this && r.name == methodName).ToList())
				Engine.Stop(r);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		// Like Unity, a new parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// World position is the plain sum of local positions, so a parent's scale does not
			// stretch its children's offsets as it does in Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = new Color(1, 1, 1);
	}

	public class Animator : Behaviour
	{
		internal Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets the flag, and nothing clears it; in Unity, isPlaying turns false once the
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// isPlaying stays true until Stop, where Unity clears it when a clip that does not loop
		/// ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("vibrate"); }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The camera is always orthographic, with a size fixed at 5, whereas in Unity both are
		/// settable properties.
		/// </summary>
		const float orthographicSize = 5;

		/// <summary>
		/// This returns the first Camera on any live object, with no check of the MainCamera tag or
		/// of enabled, both of which Unity requires.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		// A point test: the first active collider whose box (1 x 1 times the object's scale) holds the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			// Direction and distance are ignored, and each box is 1 by 1 times the scale whatever
			// its sprite, unlike Unity's ray cast against the collider's own size.
			foreach (GameObject g in Engine.objects)
			{
				BoxCollider2D box = g.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || !g.live) continue;
				Vector3 p = g.transform.position, s = g.transform.localScale;
				if (Math.Abs(origin.x - p.x) <= s.x / 2 && Math.Abs(origin.y - p.y) <= s.y / 2)
					return new RaycastHit2D { collider = box };
			}
			return new RaycastHit2D();
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color green { get { return new Color(0, 1, 0); } }
	}

	public static class Mathf
	{
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		/// <summary>
		/// The frame time is fixed at one sixtieth of a second, unlike Unity's measured time.
		/// </summary>
		public static float deltaTime { get { return 1 / 60f; } }
	}

	public static class Screen
	{
		public static int width { get { return 540; } }
		public static int height { get { return 960; } }
	}

	public static class Application
	{
		/// <summary>
		/// Setting this changes nothing; frames always run at 60 a second.
		/// </summary>
		public static int targetFrameRate;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;

		static string FilePath
		{
			get
			{
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
			}
		}

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('=')))
							prefs[kv[0]] = int.Parse(kv[1]);
				}
				return prefs;
			}
		}

		internal static void Reload() { prefs = null; }
		public static int GetInt(string key) { return Prefs.TryGetValue(key, out int v) ? v : 0; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		/// <summary>
		/// Each SetInt writes the whole file at once, where Unity writes PlayerPrefs on quit or on
		/// PlayerPrefs.Save.
		/// </summary>
		public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
		static void Save() { File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) { return assets.TryGetValue(path, out Object a) ? a : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	/// <summary>
	/// The engine's loop, for the player: the scene's objects, frames, coroutines, input and focus.
	/// </summary>
	public static class Engine
	{
		internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Object> doomed = new List<Object>();
		internal static bool mouseDown, pressed;
		static long frame;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static double now { get { return frame / 60.0; } }

		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public double due;
			public bool stopped;
		}

		/// <summary>A new start: an empty scene and no assets; PlayerPrefs are read again from their file.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear(); Resources.assets.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			Advertisements.Advertisement.initialized = false;
			PlayerPrefs.Reload();
			mouseDown = pressed = false;
			frame = 0;
		}

		/// <summary>Puts an asset in Resources under its path; a GameObject there is a prefab, out of the scene.</summary>
		public static void Register(string path, Object asset)
		{
			Resources.assets[path] = asset;
			if (asset is GameObject g) g.asset = true;
		}

		/// <summary>The mouse is pressed at this screen point; the next frame sees it.</summary>
		public static void Press(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			pressed = true;
		}

		/// <summary>The app loses or regains focus.</summary>
		public static void Focus(bool hasFocus)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.gameObject.live || !b.enabled) continue;
				Call(b, "OnApplicationPause", !hasFocus);
				Call(b, "OnApplicationFocus", hasFocus);
			}
		}

		/// <summary>One frame: Start for new behaviours, Update, due coroutines, tweens, then destroys.</summary>
		public static void Frame()
		{
			frame++;
			mouseDown = pressed;
			pressed = false;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !b.enabled || !b.gameObject.live) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enabled && b.gameObject.live) Call(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (!r.stopped && now + 1e-6 >= r.due) Step(r);
			DG.Tweening.DOTween.Step(Time.deltaTime);
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				if (!o) continue;
				if (o is GameObject g) DestroyObject(g);
				else DestroyComponent((Component)o);
			}
			mouseDown = false;
		}

		internal static object Call(Behaviour b, string name, params object[] args)
		{
			if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
				methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, Any);
			if (m == null) return null;
			try { return m.Invoke(b, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return null; }
		}

		internal static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && b.gameObject.live) Call(b, "OnEnable");
		}

		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is Behaviour b && g.live) Wake(b);
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.active && t.gameObject.live) Activate(t.gameObject);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is Behaviour b)) continue;
				if (b.awoken && b.enabled) Call(b, "OnDisable");
				StopAll(b);
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.active) Deactivate(t.gameObject);
		}

		static void StopAll(Behaviour b)
		{
			foreach (Routine r in routines.Where(r => r.owner == b).ToList()) Stop(r);
		}

		internal static void Stop(Routine r)
		{
			r.stopped = true;
			routines.Remove(r);
		}

		internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Step(r);
		}

		// Runs the coroutine up to its next yield; null and WaitForSeconds(0) wait for the next frame.
		static void Step(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Console.Error.WriteLine(e); more = false; }
			if (!more || r.stopped)
			{
				Stop(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.due = now + Math.Max(wait == null ? 0 : wait.seconds, 0.5 / 60);
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.live) Call(b, "OnDisable");
			c.gameObject.components.Remove(c);
			Forget(c);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour m)
			{
				behaviours.Remove(m);
				StopAll(m);
			}
		}

		/// <summary>
		/// OnDestroy is never called here, though Unity calls it on each awoken script of a
		/// destroyed object.
		/// </summary>
		static void DestroyObject(GameObject g)
		{
			if (g.live) Deactivate(g);
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			Kill(g);
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			objects.Remove(g);
			foreach (Component c in g.components) Forget(c);
			foreach (Transform t in g.transform.children) Kill(t.gameObject);
		}

		// Instantiate: each component a fresh instance carrying the original's public field values.
		internal static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name, original.transform.GetType());
			copy.active = original.active;
			if (parent != null) copy.transform.parent = parent;
			foreach (Component c in original.components)
			{
				Component n = c is Transform ? copy.transform : copy.Add(c.GetType());
				// Every public field is copied as it is, so a reference into the original still
				// points at the original; Unity copies serialized fields, private ones included,
				// and points references inside the hierarchy at the clone.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					f.SetValue(n, f.GetValue(c));
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
			}
			foreach (Transform t in original.transform.children) Copy(t.gameObject, copy.transform);
			return copy;
		}
	}
}
