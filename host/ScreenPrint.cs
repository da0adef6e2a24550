// What the screen would show, as text: the scene, every visible text with its object's path, the
// buttons that can be clicked and what a scene adds of its own (the game's letter grid).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class ScreenPrint
	{
		/// <summary>Scene-specific parts of the print, keyed by scene name.</summary>
		public static readonly Dictionary<string, Func<string>> Extras = new Dictionary<string, Func<string>>();
		/// <summary>Per scene: texts that scene's part prints its own way (the game's letter grid), left
		/// out of the text list.</summary>
		public static readonly Dictionary<string, Func<GameObject, bool>> Omitted = new Dictionary<string, Func<GameObject, bool>>();

		public static string Print()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene: " + EngineDriver.ActiveScene + "  time: " + Time.time.ToString("0.00"));
			GameObject[] shown = EngineDriver.SceneObjects().Where(go => go.activeInHierarchy).ToArray();
			sb.AppendLine("texts:");
			Func<GameObject, bool> omit;
			if (EngineDriver.ActiveScene == null || !Omitted.TryGetValue(EngineDriver.ActiveScene, out omit)) omit = go => false;
			foreach (GameObject go in shown.Where(go => !omit(go)))
			{
				string text = TextOf(go);
				if (text != null && text.Trim().Length > 0)
					sb.AppendLine("  " + Player.PathOf(go) + Faded(go) + ": " + text.Replace("\n", " / "));
			}
			foreach (string label in GUI.labels) sb.AppendLine("  (label): " + label);
			sb.AppendLine("buttons:");
			foreach (GameObject go in shown)
			{
				Button b = go.GetComponent<Button>();
				if (b != null && b.enabled && b.interactable) sb.AppendLine("  " + Player.PathOf(go) + Faded(go));
			}
			Func<string> extra;
			if (EngineDriver.ActiveScene != null && Extras.TryGetValue(EngineDriver.ActiveScene, out extra)) sb.Append(extra());
			return sb.ToString();
		}

		public static string TextOf(GameObject go)
		{
			Text t = go.GetComponent<Text>();
			if (t != null && t.enabled) return t.text;
			TMPro.TextMeshProUGUI ugui = go.GetComponent<TMPro.TextMeshProUGUI>();
			if (ugui != null && ugui.enabled) return ugui.text;
			TMPro.TextMeshPro tmp = go.GetComponent<TMPro.TextMeshPro>();
			if (tmp != null && tmp.enabled) return tmp.text;
			return null;
		}

		/// <summary>Marks an object whose canvas group (its own or a parent's) is see-through.</summary>
		static string Faded(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
				if (g != null && g.alpha < 0.05f) return " (hidden)";
			}
			return "";
		}
	}
}
