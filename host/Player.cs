// The player's side of the host: starts the game and turns the commands (wait, tap, drag, key,
// click, pause, resume, show) into engine input and frames. Tests drive the game through it too.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public class Player
	{
		/// <summary>Resets the engine and loads the first scene; setup (tests) runs after the reset.</summary>
		public static Player Start(Options options, Action setup = null)
		{
			// The order matters: the engine is reset first, then scenes are registered and the
			// options applied. That way the setup action sees a reset engine with the platform,
			// language, seed and prefs already in place but no scene loaded yet.
			EngineDriver.Reset();
			Scenes.Register();
			EngineDriver.Platform = options.Platform;
			EngineDriver.Language = options.Language;
			EngineDriver.DebugBuild = options.Debug;
			if (options.Seed.HasValue) UnityEngine.Random.InitState(options.Seed.Value);
			if (options.PrefsFile != null)
			{
				// Prefs are loaded before setup runs, so a test's setup can overwrite values read
				// from the file.
				PlayerPrefs.Load(options.PrefsFile);
				EngineDriver.PrefsFile = options.PrefsFile;
			}
			if (setup != null) setup();
			EngineDriver.LoadScene("start");
			EngineDriver.Step();
			return new Player();
		}

		public void Command(string line, TextWriter output)
		{
			// A null separator splits on any whitespace and drops empty entries, so "tap  10   20"
			// gives three parts. A missing argument throws IndexOutOfRangeException, which Program
			// reports as a bad command.
			string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (p[0])
			{
				case "wait": Wait(F(p[1])); break;
				case "tap": Tap(F(p[1]), F(p[2])); break;
				case "drag": Drag(F(p[1]), F(p[2]), F(p[3]), F(p[4])); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); break;
				case "click":
					// The path is everything after the first "click", so names with spaces stay
					// whole: "click Settings Button" clicks "Settings Button". The message shows
					// only the first word.
					if (!Click(line.Substring(line.IndexOf("click") + 5).Trim())) output.WriteLine("nothing to click: " + p[1]);
					break;
				case "pause": Pause(true); break;
				case "resume": Pause(false); break;
				case "show": output.Write(Show()); break;
				default: throw new ArgumentException("unknown command " + p[0]);
			}
		}

		/// <summary>
		/// Invariant culture makes "0.5" parse the same under any locale.
		/// </summary>
		static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

		public void Wait(float seconds) { EngineDriver.Run(seconds); }

		public void Tap(float x, float y)
		{
			Vector3 at = new Vector3(x, y, 0);
			// A tap takes two frames at one position, pressed on the first and released on the
			// second.
			Input.SetPointer(at, true, true, false);
			EngineDriver.Step();
			Input.SetPointer(at, false, false, true);
			EngineDriver.Step();
		}

		public void Drag(float x1, float y1, float x2, float y2)
		{
			const int moves = 8;
			Input.SetPointer(new Vector3(x1, y1, 0), true, true, false);
			EngineDriver.Step();
			for (int i = 1; i <= moves; i++)
			{
				// Eight evenly spaced moves, one frame each: from (0,0) to (80,0) the pointer goes
				// 10, 20, … 80. A drag therefore takes ten frames in all.
				Input.SetPointer(new Vector3(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves, 0), false, true, false);
				EngineDriver.Step();
			}
			Input.SetPointer(new Vector3(x2, y2, 0), false, false, true);
			EngineDriver.Step();
		}

		public void Key(KeyCode key)
		{
			Input.PressKey(key);
			EngineDriver.Step();
		}

		/// <summary>Clicks the newest active, interactable button whose path ends with the given
		/// path, or else sends OnMouseDown to such an object.</summary>
		public bool Click(string path)
		{
			// Scene objects are searched from last to first. Buttons that are not interactable or
			// are disabled are skipped here, but their object can still get OnMouseDown below.
			Button button = EngineDriver.SceneObjects().Reverse()
				.Where(go => go.activeInHierarchy && Ends(go, path))
				.Select(go => go.GetComponent<Button>())
				.FirstOrDefault(b => b != null && b.interactable && b.enabled);
			if (button != null) button.onClick.Invoke();
			else
			{
				GameObject target = EngineDriver.SceneObjects().Reverse().FirstOrDefault(go => go.activeInHierarchy && Ends(go, path));
				if (target == null) return false;
				target.SendMessage("OnMouseDown");
			}
			EngineDriver.Step();
			return true;
		}

		public void Pause(bool paused)
		{
			// Every scene object gets the message, active or not.
			foreach (GameObject go in EngineDriver.SceneObjects()) go.SendMessage("OnApplicationPause", paused);
			EngineDriver.Step();
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		static bool Ends(GameObject go, string path)
		{
			string full = PathOf(go);
			// Only whole name segments match: "Hat" matches "Witch/Hat" but not "Witch/RedHat".
			return full == path || full.EndsWith("/" + path);
		}

		public string Show() { return ScreenPrint.Print(); }
	}
}
