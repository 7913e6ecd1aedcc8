// Stand-in for the Unity engine: the player loop (Awake, Start, Update, coroutines, LateUpdate, Destroy,
// scene loads) and the host's side of it, which is not Unity's API: register scene builders, load a
// scene, run frames, press keys and change the application's focus.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> _doomed = new List<GameObject>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string _nextScene;
		static bool _loading;
		static int _frame;

		/// <summary>Set by Application.Quit; the host stops running frames.</summary>
		public static bool quitRequested;
		/// <summary>Every address that Application.OpenURL was asked to open.</summary>
		public static readonly List<string> openedUrls = new List<string>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
			public int frame;
		}

		public static void Register(string scene, Action build) { _scenes[scene] = build; }

		/// <summary>Loads a scene at once, as the player does with the first one.</summary>
		public static void Load(string scene) {
			Application.LoadLevel(scene);
			EndOfFrame();
		}

		/// <summary>Destroys every object, those kept across loads too, and restores time.</summary>
		public static void Reset() {
			foreach (GameObject g in _objects.ToArray()) if (g.transform.parent == null) Kill(g);
			_routines.Clear();
			_nextScene = null;
			Time.timeScale = 1f;
			quitRequested = false;
		}

		public static void Run(float seconds) {
			for (int i = (int)MathF.Round(seconds / FrameTime); i > 0; i--) Step();
		}

		/// <summary>Holds the key down for one frame and releases it in the next.</summary>
		public static void Key(KeyCode key) {
			Input._held.Add(key);
			Step();
			Input._held.Remove(key);
			Input._up.Add(key);
			Step();
			Input._up.Remove(key);
		}

		public static void Focus(bool focus) {
			foreach (MonoBehaviour b in Running()) Call(b, "OnApplicationFocus", focus);
		}

		public static void Step() {
			_frame++;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> running = Running();
			foreach (MonoBehaviour b in running) {
				if (!b._started && Runs(b)) {
					b._started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in running) if (b._started && Runs(b)) Call(b, "Update");
			foreach (Routine r in _routines.ToArray()) {
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) _routines.Remove(r);
				else if (r.frame < _frame && Time.time >= r.resumeAt - FrameTime / 2f && !Advance(r)) _routines.Remove(r);
			}
			foreach (MonoBehaviour b in running) if (b._started && Runs(b)) Call(b, "LateUpdate");
			EndOfFrame();
		}

		static List<MonoBehaviour> Running() {
			return _objects.SelectMany(g => g._components.OfType<MonoBehaviour>()).Where(Runs).ToList();
		}

		static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		static void EndOfFrame() {
			if (_nextScene != null) {
				string scene = _nextScene;
				_nextScene = null;
				foreach (GameObject g in _objects.ToArray()) if (g.transform.parent == null && !g._keep) Kill(g);
				_loading = true;
				_scenes[scene]();
				_loading = false;
				foreach (GameObject g in _objects.ToArray()) if (g.transform.parent == null) Awaken(g);
			}
			foreach (GameObject g in _doomed.ToArray()) if (Time.time >= g._destroyAt) Kill(g);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Advance(r)) _routines.Add(r);
		}

		// Runs the coroutine to its next yield and notes when it resumes; a wait ends on the frame
		// nearest to its end, as a tween of the same length does.
		static bool Advance(Routine r) {
			try {
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e) {
				Debug.LogError(e);
				return false;
			}
			r.frame = _frame;
			r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			return true;
		}

		internal static void Awaken(GameObject g) {
			if (_loading || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>().ToArray()) {
				if (b._awoken) continue;
				b._awoken = true;
				Call(b, "Awake");
			}
			foreach (Transform child in g.transform._children.ToArray()) Awaken(child.gameObject);
		}

		internal static void Doom(GameObject g, float delay) {
			g._destroyAt = MathF.Min(g._destroyAt, Time.time + delay);
			if (!_doomed.Contains(g)) _doomed.Add(g);
		}

		static void Kill(GameObject g) {
			if (g._destroyed) return;
			foreach (Transform child in g.transform._children.ToArray()) Kill(child.gameObject);
			foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>()) if (b._awoken) Call(b, "OnDestroy");
			g._destroyed = true;
			g.transform.parent = null;
			_objects.Remove(g);
			_doomed.Remove(g);
		}

		// SendMessage: every MonoBehaviour of the object with a method of that name, public or not.
		internal static void Send(GameObject g, string name, object[] args, bool requireReceiver) {
			bool received = false;
			foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>().ToArray()) received |= Call(b, name, args);
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Calls a message by name; one that returns IEnumerator starts as a coroutine. Like Unity, an
		// exception is logged and the frame goes on.
		internal static bool Call(MonoBehaviour b, string name, params object[] args) {
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return false;
			try {
				if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name, int argCount) {
			if (_methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			}
			return _methods[(type, name, argCount)] = found;
		}

		// Instantiate: the object, its children and their components with their field values; a
		// reference into the copied tree points at the copy.
		internal static GameObject Clone(GameObject original) {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			Awaken(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map) {
			GameObject copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			copy.transform.localScale = g.transform.localScale;
			map[g] = copy;
			map[g.transform] = copy.transform;
			foreach (Component c in g._components.Skip(1)) {
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n._gameObject = copy;
				copy._components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in g.transform._children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					f.SetValue(to, value != null && map.TryGetValue(value, out object copied) ? copied : value);
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}
	}
}
