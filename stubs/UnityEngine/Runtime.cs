// Stand-in for the Unity engine: application, time, input, saved settings, log, screen, camera,
// sprites and sound, as far as the scripts call them.
using System;
using System.Globalization;

namespace UnityEngine {
	public enum KeyCode { Escape }
	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum TextAnchor { UpperLeft, UpperCenter, LowerLeft, LowerCenter, LowerRight }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application {
		// The game's target; the plug-in stand-ins stand for Android.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return typeof(Application).Assembly.GetName().Version.ToString(2); } }

		public static void Quit() {
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}

		// The scene changes at the end of the frame.
		public static void LoadLevel(string name) { Engine._nextScene = name; }

		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
			Engine.openedUrls.Add(url);
		}
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		public static float time { get; internal set; }
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		static string _file;

		public static int GetInt(string key) { return _values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return _values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void DeleteAll() {
			_values.Clear();
			Save();
		}

		/// <summary>
		/// Every change is written to the file at once in this stub, while Unity writes saved
		/// settings on PlayerPrefs.Save or on quitting.
		/// </summary>
		static void Set(string key, object value) {
			_values[key] = value;
			Save();
		}

		static void Save() {
			if (_file == null) return;
			File.WriteAllLines(_file, _values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "f") + "\t" + ((IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
		}

		/// <summary>Host side: keeps the settings in this file from now on, reading what it holds.</summary>
		public static void UseFile(string file) {
			_file = file;
			if (!File.Exists(file)) return;
			foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split('\t'))) {
				_values[f[0]] = f[1] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture);
			}
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, which reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Camera : Behaviour {
		public float aspect = (float)Screen.width / Screen.height;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize = 1f;

		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(); }
		}

		// Orthographic, looking down z: the view spans orthographicSize up and down from the centre.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			float w = Screen.width * rect.width, h = Screen.height * rect.height;
			return new Vector3(Screen.width * rect.x + (d.x / (orthographicSize * aspect) + 1f) * 0.5f * w,
				Screen.height * rect.y + (d.y / orthographicSize + 1f) * 0.5f * h, d.z);
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool enabled = true;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		/// <summary>
		/// Nothing plays or ends in this stub, so isPlaying stays true once set; Unity clears it
		/// when the clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public static class WWW {
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
