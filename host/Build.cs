// Helpers for the scene builders: objects, UI parts, prefabs, clips and sprites made in code the
// way the scene and prefab files would hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static class Build
	{
		public static GameObject Go(string name, Transform parent = null, string tag = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			if (tag != null) go.tag = tag;
			return go;
		}

		public static GameObject Go(string name, Transform parent, float x, float y, float width, float height)
		{
			GameObject go = Go(name, parent);
			Place(go, x, y, width, height);
			return go;
		}

		/// <summary>Sets an object's place (pixels, y up, from its parent) and size.</summary>
		public static void Place(GameObject go, float x, float y, float width, float height)
		{
			RectTransform rt = (RectTransform)go.transform;
			rt.localPosition = new Vector3(x, y, 0);
			rt.sizeDelta = new Vector2(width, height);
		}

		/// <summary>A child object holding one component of the given type.</summary>
		public static T Child<T>(string name, Transform parent) where T : Component
		{
			return Go(name, parent).AddComponent<T>();
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			Text t = Child<Text>(name, parent);
			t.text = text;
			return t;
		}

		public static Button Button(string name, Transform parent, UnityAction onClick = null)
		{
			Button b = Child<Button>(name, parent);
			b.gameObject.AddComponent<Image>();
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		/// <summary>A prefab asset: built outside the scene, never run, copied by Instantiate.</summary>
		public static GameObject Prefab(string name, Action<GameObject> fill)
		{
			bool was = EngineDriver.AssetMode;
			EngineDriver.AssetMode = true;
			try
			{
				GameObject root = new GameObject(name);
				fill(root);
				return root;
			}
			finally { EngineDriver.AssetMode = was; }
		}

		public static AudioClip Clip(string name) { return new AudioClip(name); }
		public static Sprite Sprite(string name) { return new Sprite(name); }
		public static Sprite[] Sprites(params string[] names) { return Array.ConvertAll(names, n => new Sprite(n)); }

		public static Camera MainCamera()
		{
			Camera camera = Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
			return camera;
		}

		public static Canvas Canvas(string name = "Canvas")
		{
			GameObject go = Go(name, null, "Canvas");
			((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
			return go.AddComponent<Canvas>();
		}
	}
}
