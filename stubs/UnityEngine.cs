// Stand-in for the Unity engine, as far as the scripts call it, and EngineLoop, the player loop
// that the host steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
	}

	public struct Quaternion { }

	public struct Color {
		public float a;
	}

	public class Object {
		public string name;

		// Copies the object with its children and scripts, pointing the copy's references at its parts.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = ((GameObject)original).Copy(map);
			foreach (Component c in map.Values.OfType<Component>()) c.Remap(map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.name = original.name + "(Clone)";
			foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) b.Wake();
			return copy;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new();
		internal List<Component> components = new();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		/// <summary>
		/// Unlike Unity, waking here checks only this object's own flag: parents are ignored and
		/// children's scripts are not woken.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
			if (value) foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Wake();
		}

		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			(c as MonoBehaviour)?.Wake();
			return c;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();

		public bool CompareTag (string tag) => this.tag == tag;

		/// <summary>
		/// Unity's default logs an error when no component has the method, but this stub skips
		/// silently.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray()) EngineLoop.Call(c, methodName, value);
		}

		internal GameObject Copy (Dictionary<Object, Object> map) {
			var g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			foreach (Component c in components) {
				Component k = c.Clone();
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in transform.children) child.gameObject.Copy(map).transform.parent = g.transform;
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T>();
		public bool CompareTag (string tag) => gameObject.CompareTag(tag);

		internal Component Clone () {
			var k = (Component)MemberwiseClone();
			if (k is MonoBehaviour m) m.awoken = m.started = false;
			return k;
		}

		internal void Remap (Dictionary<Object, Object> map) {
			for (Type t = GetType(); t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(this);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(this, n);
					if (v is Object[] a) {
						a = (Object[])a.Clone();
						for (int i = 0; i < a.Length; i++) if (a[i] != null && map.TryGetValue(a[i], out n)) a[i] = n;
						f.SetValue(this, a);
					}
				}
		}
	}

	public class Transform : Component {
		/// <summary>
		/// One absolute value: unlike Unity, moving a parent does not move its children.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		internal List<Transform> children = new();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		/// <summary>
		/// Matches only a direct child's name, while Unity also takes a slash path.
		/// </summary>
		public Transform FindChild (string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		internal void Wake () {
			if (awoken || !gameObject.activeSelf) return;
			awoken = true;
			EngineLoop.Call(this, "Awake");
		}

		public void Invoke (string methodName, float time) => EngineLoop.invokes.Add((this, methodName, EngineLoop.time + time));
	}

	public class Collider : Component { }

	// The player loop: FixedUpdate in fixed steps, then the Invoke calls that came due.
	public static class EngineLoop {
		public const float Step = 0.02f;
		internal static float time;
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new();

		/// <summary>
		/// Unlike Unity's loop, only Start, FixedUpdate and due Invoke calls run; there is no
		/// Update.
		/// </summary>
		public static void Run (float seconds) {
			for (int n = (int)Math.Round(seconds / Step); n > 0; n--) {
				foreach (MonoBehaviour b in GameObject.scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray()) {
					if (!b.gameObject.activeSelf) continue;
					if (!b.started) {
						b.started = true;
						Call(b, "Start");
					}
					Call(b, "FixedUpdate");
				}
				time += Step;
				foreach (var due in invokes.Where(i => i.due <= time + Step / 2).ToArray()) {
					invokes.Remove(due);
					Call(due.target, due.method);
				}
			}
		}

		// Messages reach scripts by name, private or not, as Unity sends them.
		internal static void Call (object target, string method, params object[] args) {
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(target, m.GetParameters().Length == 0 ? null : args);
		}
	}

	public static class Time {
		/// <summary>
		/// Always one step here, while Unity gives the frame time outside FixedUpdate.
		/// </summary>
		public static float deltaTime => EngineLoop.Step;
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine(message);
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory only, while Unity writes prefs to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new();
		public static int GetInt (string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static void SetInt (string key, int value) => prefs[key] = value;
		public static string GetString (string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
		public static void SetString (string key, string value) => prefs[key] = value;
		public static void DeleteAll () => prefs.Clear();
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState (int seed) => random = new System.Random(seed);
		public static int Range (int min, int max) => random.Next(min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public enum SystemLanguage { English, Russian }

	public static class Application {
		/// <summary>
		/// Only English or Russian, from the UI culture.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
	}

	// What the host put in the project's Resources folders, by path.
	public static class Resources {
		static readonly Dictionary<string, Object> assets = new();
		public static void Register (string path, Object asset) => assets[path] = asset;
		public static Object Load (string path) => assets.TryGetValue(path, out Object a) ? a : null;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		static int active;

		public static Scene GetActiveScene () => new Scene { buildIndex = active };

		// Loading a scene destroys the objects of the one before, and what they had pending.
		public static void LoadScene (int sceneBuildIndex) {
			active = sceneBuildIndex;
			foreach (MonoBehaviour b in GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>())) if (b.awoken) EngineLoop.Call(b, "OnDestroy");
			GameObject.scene.Clear();
			EngineLoop.invokes.Clear();
		}
	}
}
