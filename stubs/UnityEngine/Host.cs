// Stand-in for the Unity engine's player loop: the scene, messages, coroutines, Invoke timers and triggers, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		/// <summary>
		/// Every frame advances time by this fixed step times Time.timeScale, unlike Unity, whose
		/// frame length follows real elapsed time.
		/// </summary>
		public const float frameTime = 1f / 30f;
		public static int screenWidth, screenHeight;
		public static RuntimePlatform platform;
		public static bool quit { get; internal set; }

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> messages = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool sceneStarted, inFrame;
		static int nextId;

		class Timer { public MonoBehaviour owner; public string name; public double at; }

		public static IReadOnlyList<GameObject> objects { get { return sceneObjects; } }

		static Host() { NewScene(null); }

		public static void NewScene(string prefsFolder) {
			sceneObjects.Clear(); behaviours.Clear(); routines.Clear(); timers.Clear(); touching.Clear();
			sceneStarted = inFrame = false;
			Time.now = 0; Time.timeScale = 1f; Time.frameCount = 0;
			Input.Reset();
			quit = false;
			Random.seed = 0;
			PlayerPrefs.Load(prefsFolder);
			screenWidth = 1024; screenHeight = 768;
			platform = RuntimePlatform.WindowsPlayer;
			Application.targetFrameRate = -1;
			AudioListener.volume = 1f; AudioListener.pause = false;
			RenderSettings.fogColor = Color.gray; RenderSettings.skybox = new Material();
			Shader.floats.Clear(); Shader.vectors.Clear();
		}

		internal static void Register(GameObject go) { sceneObjects.Add(go); }

		internal static void Added(Component c) {
			c.id = ++nextId;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (sceneStarted) Awake(b);
		}

		static void Awake(MonoBehaviour b) {
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		public static void StartScene() {
			if (sceneStarted) return;
			sceneStarted = true;
			// Awake goes to every registered behaviour here, even on an inactive GameObject,
			// unlike Unity, which waits until the object is first active; no OnEnable message
			// follows it in this stub, unlike Unity, which sends OnEnable after Awake.
			foreach (MonoBehaviour b in behaviours.ToArray()) Awake(b);
		}

		static bool Live(MonoBehaviour b) { return b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy; }

		public static void Frame() {
			StartScene();
			inFrame = true;
			// An exception from any message or coroutine step leaves Frame at once, so the later
			// phases of that frame are skipped and time does not advance, unlike Unity, which logs
			// the exception and carries on.
			try { Phases(); } finally { inFrame = false; }
			Time.now += (double)frameTime * Time.timeScale;
			Time.frameCount++;
			Input.EndFrame();
		}

		static void Phases() {
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (!b.started && b.awoken && Live(b)) { b.started = true; Call(b, "Start", null); }
			Triggers();
			foreach (MonoBehaviour b in all) if (b.started && Live(b)) Call(b, "Update", null);
			// Live also checks enabled, so a disabled behaviour's coroutines pause here and an
			// inactive object's coroutines resume once it is active again, unlike Unity, which
			// keeps coroutines running when the behaviour is disabled and stops them for good when
			// the GameObject is deactivated.
			foreach (Coroutine c in routines.ToArray()) if (!c.done && c.wait != 2 && Live(c.owner) && Ready(c)) Step(c);
			foreach (Coroutine c in routines.ToArray()) if (!c.done && c.wait == 3 && Live(c.owner) && c.other.done) Step(c);
			foreach (Timer t in timers.ToArray()) {
				if (Time.now + 1e-6 < t.at || !Live(t.owner) || !timers.Remove(t)) continue;
				Call(t.owner, t.name, null);
			}
			foreach (MonoBehaviour b in all) if (b.started && Live(b)) Call(b, "LateUpdate", null);
			foreach (Coroutine c in routines.ToArray()) if (!c.done && c.wait == 2 && Live(c.owner)) Step(c);
			routines.RemoveAll(c => c.done);
		}

		public static void Run(float seconds) {
			int n = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < n && !quit; i++) Frame();
		}

		public static void KeyUp(KeyCode k) { Input.up.Add(k); }
		public static void MouseDown(Vector3 p) { Input.mousePosition = p; Input.mouseDown = true; }
		public static void MouseMove(Vector3 p) { Input.mousePosition = p; }
		public static void MouseUp() { Input.mouseUp = true; }

		public static void Send(string message, object arg = null) {
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Call(b, message, arg);
		}

		// messages

		internal static MethodInfo FindMessage(Type type, string name, bool withArg) {
			var key = (type, name, withArg);
			if (messages.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.IsGenericMethodDefinition) continue;
					if (found == null || (n == 1) == withArg) found = m;
				}
			}
			messages[key] = found;
			return found;
		}

		internal static object InvokeMethod(MethodInfo m, object target, object arg) {
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static bool Call(MonoBehaviour b, string name, object arg) {
			MethodInfo m = FindMessage(b.GetType(), name, arg != null);
			if (m == null) return false;
			object r = InvokeMethod(m, b, arg);
			if (r is IEnumerator e) StartRoutine(b, e, name);
			return true;
		}

		// coroutines

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name) {
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			Coroutine c = new Coroutine { owner = owner, name = name };
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c) {
			switch (c.wait) {
				case 1: return Time.frameCount > c.frame && Time.now + 1e-6 >= c.until;
				case 3: return c.other.done;
				default: return Time.frameCount > c.frame;
			}
		}

		static void Step(Coroutine c) {
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch { c.done = true; throw; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine other) {
					if (other.done) continue;
					c.wait = 3; c.other = other;
				} else if (y is WaitForSeconds w) {
					c.wait = 1; c.until = Time.now + w.seconds;
				} else c.wait = y is WaitForEndOfFrame ? 2 : 0;
				c.frame = inFrame ? Time.frameCount : Time.frameCount - 1;
				return;
			}
		}

		internal static void StopRoutines(MonoBehaviour owner, string name) {
			foreach (Coroutine c in routines)
				if (c.owner == owner && (name == null || c.name == name)) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay) {
			timers.Add(new Timer { owner = owner, name = name, at = Time.now + delay });
		}


		// triggers: enabled BoxColliders of active objects that start to overlap

		static void Triggers() {
			// Only enabled BoxColliders are tested, with no Rigidbody or isTrigger check and no
			// OnTriggerStay or OnTriggerExit, unlike Unity, which needs a Rigidbody and a trigger
			// collider in the pair.
			List<BoxCollider> cols = new List<BoxCollider>();
			List<Bounds> boxes = new List<Bounds>();
			List<bool> receives = new List<bool>();
			foreach (GameObject go in sceneObjects) {
				if (!go.activeInHierarchy) continue;
				bool r = false;
				foreach (Component c in go.Components)
					if (c is MonoBehaviour mb && FindMessage(mb.GetType(), "OnTriggerEnter", true) != null) r = true;
				foreach (Component c in go.Components)
					if (c is BoxCollider bc && bc.enabled) { cols.Add(bc); boxes.Add(bc.bounds); receives.Add(r); }
			}
			HashSet<long> now = new HashSet<long>();
			List<(BoxCollider, BoxCollider)> enter = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < cols.Count; i++) {
				if (!receives[i]) continue;
				for (int j = 0; j < cols.Count; j++) {
					if (j == i || (receives[j] && j < i)) continue;
					BoxCollider a = cols[i], b = cols[j];
					if (!boxes[i].Intersects(boxes[j])) continue;
					if (a.gameObject == b.gameObject || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
					now.Add(key);
					if (!touching.Contains(key)) enter.Add((a, b));
				}
			}
			touching = now;
			foreach ((BoxCollider a, BoxCollider b) in enter) {
				foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>()) Call(m, "OnTriggerEnter", b);
				foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>()) Call(m, "OnTriggerEnter", a);
			}
		}
	}
}
