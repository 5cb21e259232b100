// Stand-in for the Unity engine, which is not rebuilt here: the object tree, the MonoBehaviour
// messages and frame loop, Invoke and coroutines by name, Instantiate, Animator clip events,
// Resources, PlayerPrefs, Application, Input, Time, Random and Debug, with only the members the
// game's scripts call. Host (not Unity's) is the small API the host program uses to load the built
// scene, run frames, press keys and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// The object is cast to GameObject, so destroying a component or an asset throws here;
		/// Unity can destroy any Object. As in Unity, the destruction waits until the end of the
		/// frame.
		/// </summary>
		public static void Destroy(Object obj) { Host.destroyQueue.Add((GameObject)obj); }
		/// <summary>
		/// Only GameObjects can be cloned here, because the cast throws for a component or an
		/// asset. Unity copies those as well.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Host.Clone((GameObject)(Object)original); }
	}

	public sealed class GameObject : Object
	{
		internal bool activeField = true;
		[NonSerialized] internal List<Component> components = new List<Component>();

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			components.Add(new RectTransform { go = this });
			if (Host.running) Host.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeField; } }
		public bool activeInHierarchy
		{
			get { return activeField && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}
		internal bool live
		{
			get { Transform t = transform; while (t.parentT != null) t = t.parentT; return Host.scene.Contains(t.gameObject); }
		}

		public void SetActive(bool value)
		{
			if (activeField == value) return;
			bool was = live && activeInHierarchy;
			activeField = value;
			if (was != (live && activeInHierarchy)) Host.Activate(this, !was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.go = this;
			components.Add(c);
			if (live && activeInHierarchy && c is MonoBehaviour mb) Host.Enable(mb);
			return c;
		}

		public static GameObject Find(string name)
		{
			return Host.Walk().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A null parent throws here when it is added to. Unity instead moves the object to the
		/// scene root.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			bool was = go.live && go.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this); else Host.scene.Remove(go);
			parentT = newParent;
			newParent.children.Add(this);
			if (was != (go.live && go.activeInHierarchy)) Host.Activate(go, !was);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, enabledSent, started;

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Pending { owner = this, method = methodName, due = Host.time + time }); }
		public bool IsInvoking(string methodName) { return Host.invokes.Any(p => p.owner == this && p.method == methodName); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(p => p.owner == this && p.method == methodName); }

		public Coroutine StartCoroutine(string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, method = methodName, routine = (IEnumerator)Host.Call(this, methodName) };
			Host.Step(co);
			return co;
		}
		public void StopCoroutine(string methodName) { Host.coroutines.RemoveAll(c => c.owner == this && c.method == methodName); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator routine;
		internal double waitUntil;
		internal int waitFrame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Clip events are scene data: the host registers them with AddEvent.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		Dictionary<string, List<KeyValuePair<float, string>>> clipEvents = new Dictionary<string, List<KeyValuePair<float, string>>>();
		[NonSerialized] string state;
		[NonSerialized] float stateTime;
		[NonSerialized] int nextEvent, version;

		public void AddEvent(string stateName, float time, string function)
		{
			if (!clipEvents.ContainsKey(stateName)) clipEvents[stateName] = new List<KeyValuePair<float, string>>();
			clipEvents[stateName].Add(new KeyValuePair<float, string>(time, function));
			clipEvents[stateName].Sort((a, b) => a.Key.CompareTo(b.Key));
		}

		/// <summary>
		/// The state switches at once and transitionDuration is ignored, where Unity blends from
		/// one state into the other over that time.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration)
		{
			state = stateName;
			version++;
			stateTime = 0;
			nextEvent = 0;
		}

		internal void Tick(float dt)
		{
			if (state == null || !clipEvents.TryGetValue(state, out var events)) return;
			int playing = version;
			stateTime += dt * speed;
			while (version == playing && nextEvent < events.Count && events[nextEvent].Key <= stateTime)
			{
				string function = events[nextEvent++].Value;
				foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(mb, function);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public float pitch = 1f;
		/// <summary>
		/// Play and Stop do nothing, so no sound is ever output, unlike Unity's AudioSource.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Host API: what Unity would find under Assets/Resources.</summary>
		public static void Register(string path, Object obj) { registered[path] = obj; }

		/// <summary>
		/// For a Sprite or an AudioClip path that was never registered, this stub returns a blank
		/// object named after the path. Unity returns null when no asset exists at that path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (registered.TryGetValue(path, out Object obj)) return obj as T;
			if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip))
			{
				T blank = (T)Activator.CreateInstance(typeof(T));
				blank.name = path;
				return blank;
			}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static Dictionary<string, string> Prefs
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (loadedFrom != file)
				{
					loadedFrom = file;
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		/// <summary>
		/// Each set writes the whole JSON file at once. Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0f; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Prefs[key] : defaultValue; }
		public static void DeleteAll()
		{
			Prefs.Clear();
			File.WriteAllText(loadedFrom, "{}");
		}
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static int targetFrameRate;
		/// <summary>
		/// The URL is only printed to standard output, never opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public enum KeyCode { P }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.pressed.Contains(key); }
	}

	public static class Time
	{
		/// <summary>
		/// The time step is a fixed 1/60 of a second, not the measured frame time that Unity
		/// reports.
		/// </summary>
		public static float deltaTime { get { return Host.DELTA; } }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int Abs(int value) { return Math.Abs(value); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("ERROR " + message); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	/// <summary>
	/// Not Unity's: what the host program calls in place of the engine's player loop.
	/// </summary>
	public static class Host
	{
		public const float DELTA = 1f / 60f;
		public static List<GameObject> scene = new List<GameObject>();
		internal static bool running;
		internal static double time;
		internal static int frame;
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static List<GameObject> destroyQueue = new List<GameObject>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Pending { public MonoBehaviour owner; public string method; public double due; }

		public static void Unload()
		{
			foreach (GameObject root in scene.ToList()) DestroyNow(root);
			invokes.Clear();
			coroutines.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			time = 0;
			frame = 0;
			running = false;
		}

		/// <summary>Loads roots built while no scene ran, as Unity loads a scene: Awake and OnEnable on the active objects.</summary>
		public static void Load(params GameObject[] roots)
		{
			running = true;
			scene.AddRange(roots);
			foreach (GameObject root in roots) if (root.activeInHierarchy) Activate(root, true);
		}

		public static void Frame()
		{
			frame++;
			time += DELTA;
			List<MonoBehaviour> behaviours = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.started && mb.enabledSent && mb.gameObject.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in behaviours)
				if (mb.started && mb.gameObject.activeInHierarchy) Send(mb, "Update");
			foreach (Pending p in invokes.Where(p => p.due <= time + 1e-6).OrderBy(p => p.due).ToList())
			{
				if (!invokes.Remove(p) || p.owner.destroyed) continue;
				Send(p.owner, p.method);
			}
			foreach (Coroutine co in coroutines.ToList())
				if (coroutines.Contains(co) && frame >= co.waitFrame && time >= co.waitUntil - 1e-6) Step(co);
			foreach (Animator an in Live().SelectMany(g => g.components.OfType<Animator>()).ToList()) an.Tick(DELTA);
			DG.Tweening.DOTween.Step(DELTA);
			foreach (GameObject g in destroyQueue.ToList()) DestroyNow(g);
			destroyQueue.Clear();
			pressed.Clear();
		}

		public static void Press(KeyCode key)
		{
			pressed.Add(key);
			Frame();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Send(mb, "OnApplicationQuit");
		}

		/// <summary>A scene object by its path of names from the root, active or not.</summary>
		public static GameObject Find(string path)
		{
			int slash = path.IndexOf('/');
			GameObject root = scene.FirstOrDefault(g => g.name == (slash < 0 ? path : path.Substring(0, slash)));
			if (root == null || slash < 0) return root;
			Transform t = root.transform.Find(path.Substring(slash + 1));
			return t == null ? null : t.gameObject;
		}

		public static string PathOf(GameObject g)
		{
			return g.transform.parentT == null ? g.name : PathOf(g.transform.parentT.gameObject) + "/" + g.name;
		}

		/// <summary>Every scene object, or every object under root, depth first.</summary>
		public static IEnumerable<GameObject> Walk(GameObject root = null)
		{
			if (root == null) return scene.ToList().SelectMany(r => Walk(r));
			return new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Walk(c.gameObject)));
		}

		static IEnumerable<GameObject> Live()
		{
			return Walk().Where(g => g.activeInHierarchy);
		}

		internal static void Activate(GameObject g, bool on)
		{
			if (on && !g.activeInHierarchy) return;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (on) Enable(mb);
				else if (mb.enabledSent)
				{
					mb.enabledSent = false;
					coroutines.RemoveAll(c => c.owner == mb);
					Send(mb, "OnDisable");
				}
			}
			foreach (Transform child in g.transform.children.ToList())
				if (child.gameObject.activeSelf) Activate(child.gameObject, on);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (!mb.enabledSent && mb.gameObject.activeInHierarchy)
			{
				mb.enabledSent = true;
				Send(mb, "OnEnable");
			}
		}

		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			if (g.live && g.activeInHierarchy) Activate(g, false);
			foreach (GameObject each in Walk(g).ToList())
			{
				foreach (MonoBehaviour mb in each.components.OfType<MonoBehaviour>()) if (mb.awoken) Send(mb, "OnDestroy");
				each.destroyed = true;
				each.components.ForEach(c => c.destroyed = true);
			}
			if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else scene.Remove(g);
		}

		internal static void Step(Coroutine co)
		{
			coroutines.Remove(co);
			try
			{
				if (!co.routine.MoveNext()) return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("EXCEPTION " + e);
				return;
			}
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.waitUntil = wait != null ? time + wait.seconds : 0;
			co.waitFrame = frame + 1;
			coroutines.Add(co);
		}

		/// <summary>Calls a method by name, as a message or a persistent listener; its exceptions pass on.</summary>
		public static object Call(object target, string method, params object[] args)
		{
			string key = target.GetType().FullName + "." + method + "/" + args.Length;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length
							&& x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
				methods[key] = m;
			}
			if (m == null) throw new MissingMethodException(target.GetType().Name, method);
			object[] full = args.Concat(m.GetParameters().Skip(args.Length).Select(p => p.DefaultValue)).ToArray();
			try
			{
				return m.Invoke(target, full);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>A message: nothing when the script lacks the method; an exception is logged and the frame goes on.</summary>
		internal static void Send(MonoBehaviour mb, string method, params object[] args)
		{
			try
			{
				Call(mb, method, args);
			}
			catch (MissingMethodException) { }
			catch (Exception e)
			{
				Console.Error.WriteLine("EXCEPTION " + e);
			}
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			scene.Add(copy);
			if (copy.activeInHierarchy) Activate(copy, true);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			bool wasRunning = running;
			running = false;
			GameObject dst = new GameObject(src.name) { activeField = src.activeField };
			running = wasRunning;
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null)
			{
				dst.transform.parentT = parent;
				parent.children.Add(dst.transform);
			}
			foreach (Component c in src.components.Skip(1))
			{
				Component c2 = (Component)Activator.CreateInstance(c.GetType(), true);
				c2.go = dst;
				dst.components.Add(c2);
				map[c] = c2;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		/// <summary>
		/// As Unity serializes: an engine component keeps all its state, a script its public fields;
		/// references inside the copied tree point at the copies, runtime listeners are dropped.
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (engine || f.IsPublic)) f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		internal static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return o != null && map.TryGetValue(o, out Object copy) ? copy : value;
			if (value is UnityEventBase e) return e.CloneWith(map);
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			return value;
		}
	}
}

namespace UnityEngine.EventSystems { }

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Analytics events are only printed to standard error; nothing is sent to a service.
			Console.Error.WriteLine("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
		public static void Transaction(string productId, decimal amount, string currency)
		{
			Console.Error.WriteLine("Analytics transaction " + productId + " " + amount + " " + currency);
		}
	}
}
