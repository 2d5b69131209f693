// Stand-in for the Unity engine's player loop, and the small host API that the example and the
// tests drive it with: scenes registered by index, level loads, frames, input, recorded GUI, reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class Engine {
		public const float FrameTime = 0.02f;

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
		static bool building;
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static int pendingLevel = -1;
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static List<Scheduled> scheduled = new List<Scheduled>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Every line printed (Debug.Log, OpenURL, ...) and every exception a script threw.
		public static List<string> Log = new List<string>();
		public static List<string> Errors = new List<string>();

		class Scheduled {
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float due;
			public int frame;
		}

		// ---------- host API ----------

		public static void RegisterScene (int index, string name, Action build) {
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static void LoadLevel (int index) {
			pendingLevel = index;
			DoLoad();
		}

		public static void Frames (int n) {
			for (int i = 0; i < n; i++) Frame();
		}

		public static void SetKey (KeyCode key, bool down) {
			if (down && Input.held.Add(key)) Input.pressed.Add(key);
			if (!down) Input.held.Remove(key);
		}

		public static void SetMouse (float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		public static void Reset (int seed = 1) {
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			scenes.Clear();
			pendingAwake.Clear();
			doomed.Clear();
			scheduled.Clear();
			Log.Clear();
			Errors.Clear();
			building = false;
			pendingLevel = -1;
			Time.Reset();
			Screen.Reset();
			Input.held.Clear();
			Input.pressed.Clear();
			Input.down.Clear();
			SetMouse(Screen.width / 2, Screen.height / 2);
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			AudioListener.pause = false;
			QualitySettings.names = new string[0];
			PlayerPrefs.Open(null);
			Physics.Reset();
			GUI.Reset();
			Random.seed = seed;
		}

		internal static void Print (string line) {
			Log.Add(line);
			Console.WriteLine(line);
		}

		static void Error (Exception e, string where) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(" in ")) ?? "";
			string line = e.GetType().Name + " in " + where + ": " + e.Message + " " + frame.Trim();
			Errors.Add(line);
			Console.Error.WriteLine(line);
		}

		// ---------- the frame ----------

		public static void Frame () {
			// Each frame advances time by exactly 0.02 seconds and runs FixedUpdate at most once,
			// and not at all while timeScale is 0. Unity frames vary in length and can run
			// FixedUpdate several times or not at all in one frame.
			Input.down = Input.pressed;
			Input.pressed = new HashSet<KeyCode>();
			Time.Advance(FrameTime);
			GUI.Reset();
			Start();
			if (Time.timeScale > 0f) {
				Broadcast("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Start();
			Broadcast("Update");
			RunScheduled();
			Broadcast("LateUpdate");
			// OnGUI runs once per frame here; Unity calls it several times per frame, once for
			// each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			foreach (KeyValuePair<Object, float> d in doomed.ToArray()) {
				if (d.Value <= Time.time) {
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
			}
			Screen.Apply();
			if (pendingLevel >= 0) DoLoad();
		}

		// Start before a behaviour's first FixedUpdate or Update.
		static void Start () {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started && Live(b)) {
					b.started = true;
					Call(b, "Start", null, false);
				}
			}
		}

		static bool Live (MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Broadcast (string message) {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Live(b)) Call(b, message, null, false);
		}

		static MethodInfo Method (Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methods[key] = m;
			return m;
		}

		// Calls a message by name, whatever its visibility, with the argument when it takes one.
		static void Call (MonoBehaviour b, string message, object arg, bool hasArg) {
			MethodInfo m = Method(b.GetType(), message);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && !hasArg && !ps[0].HasDefaultValue) return;
			try {
				m.Invoke(b, ps.Length == 0 ? null : new object[] { hasArg ? arg : ps[0].DefaultValue });
			} catch (Exception e) {
				Error(e, b.GetType().Name + "." + message);
			}
		}

		internal static void SendMessage (GameObject go, string message, object arg, bool hasArg) {
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, message, arg, hasArg);
		}

		static void RunScheduled () {
			foreach (Scheduled s in scheduled.ToArray()) {
				// Only a destroyed owner drops its pending Invoke or coroutine. Unity also stops a
				// behaviour's coroutines when its GameObject is deactivated, but here they keep
				// running.
				if (s.owner.destroyed) {
					scheduled.Remove(s);
					continue;
				}
				if (s.due > Time.time || s.frame >= Time.frameCount) continue;
				scheduled.Remove(s);
				if (s.routine == null) Call(s.owner, s.method, null, false);
				else Step(s);
			}
		}

		static void Step (Scheduled s) {
			try {
				if (!s.routine.MoveNext()) return;
			} catch (Exception e) {
				Error(e, s.owner.GetType().Name + " coroutine");
				return;
			}
			// Only WaitForSeconds delays a coroutine here. Any other yielded value resumes it on
			// the next frame, including a Coroutine, which Unity would wait on until that routine
			// finishes.
			WaitForSeconds w = s.routine.Current as WaitForSeconds;
			s.due = Time.time + (w != null ? w.seconds : 0f);
			s.frame = Time.frameCount;
			scheduled.Add(s);
		}

		internal static void Schedule (MonoBehaviour owner, string method, IEnumerator routine, float time) {
			Scheduled s = new Scheduled { owner = owner, method = method, routine = routine, due = Time.time + time, frame = -1 };
			if (routine != null) Step(s);
			else scheduled.Add(s);
		}

		// ---------- creation, activation, destruction ----------

		internal static List<GameObject> Tree (GameObject root) {
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++)
				foreach (Transform c in all[i].transform.children) all.Add(c.gameObject);
			return all;
		}

		internal static void Added (Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (building) pendingAwake.Add(b);
			else if (c.gameObject.activeInHierarchy) {
				Awake(b);
				if (b.enabled) Call(b, "OnEnable", null, false);
			}
		}

		static void Awake (MonoBehaviour b) {
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
		}

		// Awake (the first time), then OnEnable, for what became active; OnDisable for what did not.
		internal static void ActivationChanged (List<GameObject> tree, List<bool> before) {
			if (building) return;
			List<MonoBehaviour> on = new List<MonoBehaviour>();
			for (int i = 0; i < tree.Count; i++) {
				bool now = tree[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in tree[i].components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null) continue;
					if (now) on.Add(b);
					else if (b.awoken && b.enabled) Call(b, "OnDisable", null, false);
				}
			}
			foreach (MonoBehaviour b in on) Awake(b);
			foreach (MonoBehaviour b in on)
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		internal static void EnabledChanged (Behaviour c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (building || b == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void Destroy (Object o, float t) {
			if (o == null) return;
			doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void DestroyNow (Object o) {
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go == null) {
				Component c = o as Component;
				// An asset such as a texture is only marked destroyed.
				if (c == null) {
					o.destroyed = true;
					return;
				}
				if (c is Transform) {
					DestroyNow(c.gameObject);
					return;
				}
				Destroyed(c);
				c.gameObject.components.Remove(c);
				Forget(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) {
				Destroyed(c);
				Forget(c);
			}
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Destroyed (Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || b.destroyed) return;
			if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null, false);
			Call(b, "OnDestroy", null, false);
		}

		static void Forget (Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
		}

		internal static Object[] FindObjectsOfType (Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in objects.ToArray()) {
				if (!g.activeInHierarchy) continue;
				if (type == typeof(GameObject)) found.Add(g);
				else foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		internal static Type FindType (string name) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = null;
				try {
					t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				} catch (ReflectionTypeLoadException) { }
				if (t != null) return t;
			}
			throw new ArgumentException("No component class named " + name);
		}

		// ---------- level loading ----------

		static void DoLoad () {
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.keep) DestroyNow(g);
			doomed.RemoveAll(d => d.Key == null);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			Time.timeSinceLevelLoad = 0f;
			building = true;
			try {
				scenes[index].Value();
			} finally {
				building = false;
			}
			List<MonoBehaviour> woken = pendingAwake.Where(b => b.gameObject.activeInHierarchy).ToList();
			pendingAwake.Clear();
			foreach (MonoBehaviour b in woken) Awake(b);
			foreach (MonoBehaviour b in woken)
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && Live(b)) Call(b, "OnLevelWasLoaded", index, true);
		}
	}
}
