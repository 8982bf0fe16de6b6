// Stand-in for the Unity engine's objects and player loop, written for these scripts (not Unity's code):
// objects, components, lifecycle messages, Instantiate, Destroy, SendMessage, scene loads, input, time,
// PlayerPrefs and Resources. Engine steps frames for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		internal virtual void Remove() { destroyed = true; }

		public static void Destroy(Object obj) {
			if (obj != null) { Engine.doomed.Add(obj); }
		}

		public static void DontDestroyOnLoad(Object obj) { Owner(obj).transform.root.gameObject.kept = true; }

		static GameObject Owner(Object obj) { return obj as GameObject ?? ((Component)obj).gameObject; }

		public static Object Instantiate(Object original) {
			Transform t = Owner(original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		/// <summary>
		/// Copies the object with its children and components; references into the original point into the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = Owner(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.Copy(map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (Component c in map.Values.OfType<Component>()) { c.Remap(map); }
			copy.Wake();
			return map[original];
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool asset, kept;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		/// <summary>
		/// A new prefab: an asset outside every scene, whose components get no messages until it is instantiated.
		/// </summary>
		public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool live { get { return !destroyed && !transform.root.gameObject.asset; } }

		public void SetActive(bool value) {
			active = value;
			Wake();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			Wake();
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name) { return Live().FirstOrDefault(g => g.name == name); }

		public static GameObject FindGameObjectWithTag(string tag) { return Live().FirstOrDefault(g => g.tag == tag); }

		internal static List<GameObject> Live() { return all.Where(g => g.live && g.activeInHierarchy).ToList(); }

		/// <summary>
		/// Calls the method of that name, public or private, on every MonoBehaviour here.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			object[] args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) { received |= b.Message(methodName, args); }
			if (!received) { Console.WriteLine("SendMessage " + methodName + " has no receiver!"); }
		}

		/// <summary>
		/// Awake on every MonoBehaviour not yet awoken, here and below, once the object is live and active.
		/// </summary>
		internal void Wake() {
			if (Engine.loading || !live || !activeInHierarchy) { return; }
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (!b.awoken) { b.awoken = true; b.Message("Awake", new object[0]); }
			}
			foreach (Transform child in transform.children.ToList()) { child.gameObject.Wake(); }
		}

		internal GameObject Copy(Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Where(c => c != transform)) {
				Component k = c.Clone();
				k.gameObject = copy;
				copy.components.Add(k);
				map[c] = k;
			}
			// The copy is still at the origin, so each child keeps its local place.
			foreach (Transform child in transform.children) { child.gameObject.Copy(map).transform.parent = copy.transform; }
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			return copy;
		}

		internal override void Remove() {
			if (destroyed) { return; }
			base.Remove();
			all.Remove(this);
			foreach (Component c in components) { c.destroyed = true; }
			foreach (Transform child in transform.children.ToList()) { child.gameObject.Remove(); }
			transform.parent?.children.Remove(transform);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal Component Clone() {
			Component k = (Component)MemberwiseClone();
			if (k is MonoBehaviour b) { b.awoken = b.started = false; }
			return k;
		}

		/// <summary>
		/// Points every field (and array element) that refers into the copied original at its copy.
		/// </summary>
		internal void Remap(Dictionary<Object, Object> map) {
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(this);
					if (value is Object o && map.TryGetValue(o, out Object copy)) {
						f.SetValue(this, copy);
					} else if (value is Object[] array) {
						array = (Object[])array.Clone();
						for (int i = 0; i < array.Length; i++) {
							if (array[i] is Object e && map.TryGetValue(e, out copy)) { array[i] = copy; }
						}
						f.SetValue(this, array);
					}
				}
			}
		}

		internal override void Remove() {
			base.Remove();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>
		/// Runs the routine to its first yield; the engine resumes it after each Update.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) { Engine.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine)); }
		}

		internal bool Message(string method, object[] args) {
			MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			m?.Invoke(this, args);
			return m != null;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
	}

	/// <summary>
	/// The player loop: the example and the tests step frames with it.
	/// </summary>
	public static class Engine {
		internal static bool loading;
		internal static List<Object> doomed = new List<Object>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static float fixedTime;

		static List<MonoBehaviour> Behaviours() {
			return GameObject.Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
		}

		/// <summary>
		/// Steps frames of the given length: Start, FixedUpdate per 0.02 s of scaled time, Update, coroutines,
		/// then the frame's destroys and scene load.
		/// </summary>
		public static void Frame(int count = 1, float seconds = 0.02f) {
			for (int n = 0; n < count; n++) {
				Time.deltaTime = seconds * Time.timeScale;
				foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
					b.started = true;
					b.Message("Start", new object[0]);
				}
				for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6f; fixedTime -= Time.fixedDeltaTime) {
					foreach (MonoBehaviour b in Behaviours()) { b.Message("FixedUpdate", new object[0]); }
				}
				foreach (MonoBehaviour b in Behaviours()) { b.Message("Update", new object[0]); }
				routines.RemoveAll(r => r.Key == null || !(r.Value.Current is AsyncOperation op && !op.isDone) && !r.Value.MoveNext());
				Input.EndFrame();
				foreach (Object o in doomed) { o.Remove(); }
				doomed.Clear();
				Application.EndFrame();
			}
		}

		/// <summary>
		/// Empties the engine for a new run: no objects, prefs, pending loads, keys or banner.
		/// </summary>
		public static void Reset() {
			foreach (GameObject g in GameObject.all.ToList()) { g.Remove(); }
			PlayerPrefs.prefs.Clear();
			routines.Clear();
			doomed.Clear();
			Application.Reset();
			Input.EndFrame();
			Time.timeScale = 1;
			fixedTime = 0;
			FSBannerP.isBanner = false;
		}
	}

	public class AsyncOperation {
		internal string scene;
		public float progress;
		public bool isDone;
		public bool allowSceneActivation = true;
	}

	public static class Application {
		/// <summary>
		/// The build's scenes: each name with the builder that makes its objects.
		/// </summary>
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string loadedLevelName = "";
		public static event Action quitting;
		static string next;
		static List<AsyncOperation> loads = new List<AsyncOperation>();

		public static void LoadLevel(string name) { next = name; }

		public static AsyncOperation LoadLevelAsync(string name) {
			var op = new AsyncOperation { scene = name };
			loads.Add(op);
			return op;
		}

		public static void Quit() { quitting?.Invoke(); }

		internal static void Reset() {
			next = null;
			loads.Clear();
			loadedLevelName = "";
		}

		internal static void EndFrame() {
			foreach (AsyncOperation op in loads.ToList()) {
				op.progress = Mathf.Min(op.progress + 0.3f, 0.9f);
				if (op.allowSceneActivation && op.progress >= 0.9f) {
					next = op.scene;
					op.progress = 1;
					op.isDone = true;
					loads.Remove(op);
				}
			}
			if (next == null) { return; }
			foreach (GameObject g in GameObject.all.Where(g => g.live && !g.transform.root.gameObject.kept).ToList()) { g.Remove(); }
			loadedLevelName = next;
			next = null;
			Engine.loading = true;
			scenes[loadedLevelName]();
			Engine.loading = false;
			foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToList()) { g.Wake(); }
		}
	}

	public static class Resources {
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out Object a) ? a as T : null; }

		/// <summary>
		/// Puts an asset at a path of the Resources folder.
		/// </summary>
		public static void Add(string path, Object asset) { assets[path] = asset; }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return prefs.TryGetValue(key, out object v) ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
	}

	public static class Time {
		public static float timeScale = 1, deltaTime, fixedDeltaTime = 0.02f;
	}

	public static class Screen {
		public static int width = 1920, height = 1080;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input {
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>
		/// Presses (true) or releases (false) a key in the next frame.
		/// </summary>
		public static void SetKey(KeyCode key, bool pressed) { (pressed ? down : up).Add(key); }

		internal static void EndFrame() {
			down.Clear();
			up.Clear();
		}
	}
}
