// Stand-in for the Unity engine API: time, input, screen, application, player prefs, debug log, resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class Time {
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float timeScale = 1f;
		public static float deltaTime { get { return Host.frameTime * timeScale; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Escape = 27
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseUp;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked, so other buttons always give false, unlike Unity, which also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		internal static void EndFrame() { up.Clear(); mouseDown = mouseUp = false; }
		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Screen {
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static RuntimePlatform platform { get { return Host.platform; } }
		public static int targetFrameRate = -1;
		/// <summary>
		/// The carrier value is never returned here, unlike Unity, which can report a mobile data
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability {
			get {
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}
		/// <summary>
		/// Only writes the address to the console, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
		public static void Quit() {
			if (Host.quit) return;
			Host.quit = true;
			Host.Send("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void Save() {
			// With no folder given to Host.NewScene, nothing is written, unlike Unity, which
			// always persists prefs.
			if (file == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values) {
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		internal static void Load(string folder) {
			values.Clear();
			file = null;
			if (folder == null) return;
			Directory.CreateDirectory(folder);
			file = Path.Combine(folder, "PlayerPrefs.txt");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllText(file).Split('\n')) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), text = Unescape(p[2]);
				if (p[0] == "int") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (p[0] == "float") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else values[key] = text;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public static class Debug {
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
	}

	public static class Gizmos {
		public static Color color;
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the sphere in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class Resources {
		/// <summary>
		/// Searches only the objects and components in Host.objects, unlike Unity, which also
		/// returns loaded assets and prefabs.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.objects) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.Components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}
}
