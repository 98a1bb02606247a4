// Stand-in for the game engine's global services (UnityEngine), headless: time, input fed by the
// start's commands, the screen, player prefs kept in a text file, application calls that print,
// the log, text assets and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	/// <summary>
	/// Frame time moves only through BeginFrame, input stays pressed until EndFrame clears buttons
	/// and keys, and prefs live in a key=value text file.
	/// </summary>
	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void BeginFrame (float realDelta) {
			frameCount++;
			unscaledDeltaTime = realDelta;
			deltaTime = realDelta * timeScale;
			time += deltaTime;
		}
		internal static void Reset () { timeScale = 1; time = 0; deltaTime = 0; frameCount = 0; }
	}

	public static class Debug {
		/// <summary>
		/// Always false here, while Unity reports true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogWarning (object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public static class Application {
		public static int targetFrameRate;
		public static bool isMobilePlatform { get { return false; } }
		public static bool isEditor { get { return false; } }
		public static void OpenURL (string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit () { Console.WriteLine("Quit"); Engine.quit = true; }
		public static void LoadLevel (string name) { Engine.RequestLoad(name, 0, false); }
		public static void LoadLevel (int index) { Engine.RequestLoad(null, index, false); }
		public static AsyncOperation LoadLevelAsync (string name) { return Engine.RequestLoad(name, 0, true); }
		public static AsyncOperation LoadLevelAsync (int index) { return Engine.RequestLoad(null, index, true); }
	}

	/// <summary>Key=value lines in a text file of the working folder (or the file PLAYERPREFS_FILE names).</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		public static string FilePath {
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.prefs"; }
		}
		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath)) {
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
					}
				}
				return values;
			}
		}
		/// <summary>Reads the file again on the next access (a test that swaps the file).</summary>
		public static void Reload () { values = null; }

		public static bool HasKey (string key) { return Values.ContainsKey(key); }
		public static int GetInt (string key) { return GetInt(key, 0); }
		public static int GetInt (string key, int defaultValue) {
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}
		/// <summary>
		/// Unity writes prefs to disk only on Save or on quit; here each SetInt, DeleteKey and
		/// DeleteAll rewrites the whole file at once.
		/// </summary>
		public static void SetInt (string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void DeleteKey (string key) { Values.Remove(key); Save(); }
		public static void DeleteAll () { Values.Clear(); Save(); }
		public static void Save () {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}
	public enum KeyCode { None, Escape, L, Space, Return }

	/// <summary>The player's input, fed by the start's commands (SetButton, SetKey, SetAxis, SetMouse).</summary>
	public static class Input {
		static HashSet<string> buttons = new HashSet<string>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool[] mouse = new bool[3];
		public static Vector3 mousePosition;
		/// <summary>
		/// Always empty in this stub, so touch input never arrives.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }

		public static bool GetButtonDown (string name) { return buttons.Contains(name); }
		public static bool GetKeyDown (KeyCode key) { return keys.Contains(key); }
		public static float GetAxis (string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetMouseButton (int button) { return mouse[button]; }

		/// <summary>Presses a virtual button for the next frame.</summary>
		public static void SetButton (string name) { buttons.Add(name); }
		/// <summary>Presses a key for the next frame.</summary>
		public static void SetKey (KeyCode key) { keys.Add(key); }
		/// <summary>Holds an axis at a value until set again.</summary>
		public static void SetAxis (string name, float value) { axes[name] = value; }
		/// <summary>Holds or lets go of a mouse button over a screen point.</summary>
		public static void SetMouse (int button, bool down, Vector3 position) { mouse[button] = down; mousePosition = position; }

		internal static void EndFrame () { buttons.Clear(); keys.Clear(); }
		internal static void Reset () { EndFrame(); axes.Clear(); mouse = new bool[3]; }
	}

	public class TextAsset : Object {
		public string text { get; private set; }
		public TextAsset (string text) { this.text = text; }
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Wall", "Units", "Traps", "Nodes", "DirectionalArrows", "GUI" };
		public int value;
		public static int NameToLayer (string name) { return Array.IndexOf(names, name); }
		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { return new LayerMask { value = v }; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class Header : Attribute { public Header (string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class Tooltip : Attribute { public Tooltip (string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class Range : Attribute { public Range (float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu (string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}
}
