// Stand-in for the engine's (Unity's) runtime services: Time, Input, Application, Screen, Debug,
// PlayerPrefs, Resources, SceneManager, GUI and the attributes the scripts carry. The host sets
// what a device would (platform, language, input); nothing waits for the wall clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor, LinuxEditor, WindowsPlayer, OSXPlayer, LinuxPlayer }
	public enum SystemLanguage { English, Russian, Belarusian, Ukrainian, German, French, Spanish, Italian, Polish, Unknown }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum KeyCode { None, Escape, Return, Space, Backspace, Menu, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static bool down, held, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is ever reported here, unlike Unity, where buttons 1 and 2 are also read.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>Host and tests: the pointer for the next frame (down, held, up) and its place.</summary>
		public static void SetPointer(Vector3 position, bool pressed, bool held, bool released)
		{
			mousePosition = position;
			down = pressed;
			Input.held = held;
			up = released;
		}
		/// <summary>Host and tests: a key pressed in the next frame.</summary>
		public static void PressKey(KeyCode key) { keys.Add(key); }
		internal static void Clear() { down = up = false; keys.Clear(); }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return EngineDriver.Platform; } }
		/// <summary>
		/// Fixed at false, even when the host sets platform to one of the Editor values.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return EngineDriver.Language; } }
		public static void OpenURL(string url) { EngineDriver.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { EngineDriver.QuitRequested = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
		public static void LoadLevel(string name) { EngineDriver.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineDriver.LoadScene(name); }
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		/// <summary>
		/// The fullscreen argument is ignored; only width and height change.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return EngineDriver.DebugBuild; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			EngineDriver.Errors.Add(Convert.ToString(message));
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogException(Exception e) { LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	/// <summary>Real storage in memory; Save writes the host's prefs file, read back at start.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		internal static void Clear() { values.Clear(); }

		public static void Save()
		{
			if (EngineDriver.PrefsFile == null) return;
			File.WriteAllLines(EngineDriver.PrefsFile, values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" + Escape(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}

		/// <summary>Host: reads a file written by Save.</summary>
		public static void Load(string file)
		{
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value);
				else if (parts[0] == "f") values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>No art here: a sprite is a named placeholder.</summary>
	public class Sprite : Object
	{
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Reads Resources/&lt;path&gt;.txt beside the running program as a TextAsset.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Sprite)) return new Sprite(path);
			// Any type other than Sprite is read as a TextAsset, so Load<T> for any other T gets
			// null through the as cast, unlike Unity, which loads assets of that type.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest { asset = Load(path, type) };
			// Finished before it is returned, unlike Unity, where the request completes in a later
			// frame.
			request.finished = true;
			return request;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>The labels drawn in this frame, for the host's screen print.</summary>
		public static readonly List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineDriver.LoadScene(sceneName); }
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}
