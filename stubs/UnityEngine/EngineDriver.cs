// Not an engine API: the part of the engine (Unity) that runs the game, driven by the host and
// the tests. It keeps the objects, runs the life cycle (Awake, Start, Update, OnGUI, OnDestroy),
// coroutines and animators in fixed 1/30 s frames of game time, loads scenes through the
// builders the host registers, copies prefabs for Instantiate and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineDriver
	{
		/// <summary>
		/// Each frame advances Time.time and Time.deltaTime by exactly this step, however much real
		/// time passes, whereas the engine measures elapsed time.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static string pendingScene;
		static AsyncOperation pendingLoad;
		static bool building;
		static readonly List<KeyValuePair<int, Action>> nextFrame = new List<KeyValuePair<int, Action>>();

		/// <summary>While true, new GameObjects are prefab assets: outside the scene, never run.</summary>
		public static bool AssetMode;
		public static string ActiveScene { get; private set; }
		public static int Frame { get; private set; }
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static string PrefsFile;
		public static bool DebugBuild;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static SystemLanguage Language = SystemLanguage.English;

		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

		/// <summary>Stand-ins: an answer of an outside service, delivered in the next frame (after Start).</summary>
		public static void NextFrame(Action answer) { nextFrame.Add(new KeyValuePair<int, Action>(Frame + 1, answer)); }

		/// <summary>Empties the engine and every stand-in's state; the scene builders stay.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			destroys.Clear();
			pendingScene = null;
			pendingLoad = null;
			nextFrame.Clear();
			ActiveScene = null;
			Frame = 0;
			AssetMode = false;
			Errors.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			PrefsFile = null;
			DebugBuild = false;
			Platform = RuntimePlatform.Android;
			Language = SystemLanguage.English;
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.orientation = ScreenOrientation.Portrait;
			Input.Clear();
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.Clear();
			GUI.labels.Clear();
			ServiceStubs.ResetAll();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => go.InScene).ToArray(); }

		public static AsyncOperation LoadScene(string name)
		{
			pendingScene = name;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>One frame: scene load, Start, service answers, Update, animators and coroutines, OnGUI,
		/// end-of-frame coroutines, destroys.</summary>
		public static void Step()
		{
			Frame++;
			Time.frameCount = Frame;
			Time.time = (float)(Frame * (double)FrameTime);
			Time.deltaTime = FrameTime;
			if (pendingScene != null) DoLoad();
			GUI.labels.Clear();
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				object result = Call(mb, "Start", null);
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			}
			foreach (KeyValuePair<int, Action> answer in nextFrame.ToArray())
			{
				if (answer.Key > Frame) continue;
				nextFrame.Remove(answer);
				try { answer.Value(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			foreach (MonoBehaviour mb in Running())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
			foreach (Animator animator in Running<Animator>())
				if (animator.isActiveAndEnabled) animator.Tick(FrameTime);
			Resume(false);
			foreach (MonoBehaviour mb in Running())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, "OnGUI", null);
			Resume(true);
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time + 0.0001f) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.Clear();
		}

		static List<MonoBehaviour> Running() { return Running<MonoBehaviour>(); }
		static List<T> Running<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.InScene || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is T && c.awoken && !c.destroyed) list.Add((T)c);
			}
			return list;
		}

		static void DoLoad()
		{
			string name = pendingScene;
			AsyncOperation load = pendingLoad;
			pendingScene = null;
			pendingLoad = null;
			foreach (GameObject go in objects.ToArray())
				if (go.InScene && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
			ActiveScene = name;
			Action builder;
			// As a scene file is read whole before any Awake, the builder's objects wake after it.
			building = true;
			try
			{
				if (builders.TryGetValue(name, out builder)) builder();
				else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
			}
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.InScene && go.transform.parent == null && go.activeSelf) AwakeTree(go);
			load.finished = true;
		}

		// ---- life cycle ----

		static void AwakeTree(GameObject go)
		{
			foreach (GameObject g in Subtree(go).ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Awake(c);
		}

		internal static void Added(Component c)
		{
			if (!building && c.gameObject.InScene && c.gameObject.activeInHierarchy) Awake(c);
		}

		static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake", null);
			if (((Behaviour)c).enabled && !c.destroyed) Call(c, "OnEnable", null);
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		internal static void Activated(GameObject go)
		{
			if (building || !go.InScene) return;
			foreach (GameObject g in Subtree(go).ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!c.awoken) Awake(c);
					else if (c is MonoBehaviour && ((Behaviour)c).enabled) Call(c, "OnEnable", null);
				}
			}
		}

		internal static void Deactivated(GameObject go)
		{
			if (building || !go.InScene) return;
			HashSet<GameObject> tree = new HashSet<GameObject>(Subtree(go));
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.awoken && c is MonoBehaviour && ((Behaviour)c).enabled) Call(c, "OnDisable", null);
			foreach (Coroutine co in coroutines)
				if (tree.Contains(co.owner.gameObject)) co.stopped = true;
		}

		internal static void Reparented(GameObject go, bool wasActive, bool wasInScene)
		{
			bool active = go.activeInHierarchy && go.InScene;
			bool before = wasActive && wasInScene;
			if (active && !before) Activated(go);
			if (!active && before) Deactivated(go);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (!b.awoken || !(b is MonoBehaviour) || !b.gameObject.activeInHierarchy) return;
			Call(b, value ? "OnEnable" : "OnDisable", null);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject[] tree = Subtree(go).ToArray();
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c.awoken && c is MonoBehaviour && !c.destroyed) Call(c, "OnDestroy", null);
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			byName[name] = found;
			return found;
		}

		/// <summary>Calls a message method (private ones too), as the engine does; an exception is
		/// logged and the frame goes on.</summary>
		public static object Call(object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.stopped)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y;
				co.startFrame = Frame;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done || ((Coroutine)w).stopped;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (Frame <= co.startFrame) return false;
			if (w is WaitForSeconds) return Time.time + 0.0001f >= co.resumeAt;
			return true;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.stopped = true;
				if (co.stopped || co.done) { coroutines.Remove(co); continue; }
				if (Ready(co, endOfFrame)) Advance(co);
				if (co.stopped || co.done) coroutines.Remove(co);
			}
		}

		// ---- Instantiate ----

		internal static Object Copy(Object original, Transform parent, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = Clone(source, map);
			copy.name = source.name + "(Clone)";
			foreach (object c in map.Values) if (c is Component) Remap(c, map);
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (copy.InScene && copy.activeInHierarchy) Activated(copy);
			return (Object)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<object, object> map)
		{
			Transform t = (Transform)CloneFields(source.transform);
			GameObject go = new GameObject(source.name, AssetMode, t);
			go.tag = source.tag;
			go.layer = source.layer;
			if (!source.activeSelf) go.SetActive(false);
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)CloneFields(c);
				go.AttachCopy(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cg = Clone(child.gameObject, map);
				cg.transform.parentTransform = t;
				t.children.Add(cg.transform);
			}
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					bool engine = t.Assembly == typeof(EngineDriver).Assembly;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		static object CloneFields(Component c)
		{
			object copy = Activator.CreateInstance(c.GetType(), true);
			if (c is Behaviour && !((Behaviour)c).enabled) ((Behaviour)copy).enabled = false;
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				object v = f.GetValue(c);
				// Arrays and generic lists get a shallow copy, and any other field value, such as
				// an instance of a plain serializable class or a dictionary, is shared with the
				// original, whereas Unity's Instantiate gives the copy its own instances of
				// serializable classes.
				if (v is Array) v = ((Array)v).Clone();
				else if (v is IList && v.GetType().IsGenericType)
				{
					IList list = (IList)Activator.CreateInstance(v.GetType());
					foreach (object o in (IList)v) list.Add(o);
					v = list;
				}
				else if (v is Events.UnityEvent) v = ((Events.UnityEvent)v).Copy();
				f.SetValue(copy, v);
			}
			return copy;
		}

		static void Remap(object component, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(component.GetType()))
			{
				object v = f.GetValue(component);
				object mapped;
				if (v is Object && map.TryGetValue(v, out mapped)) f.SetValue(component, mapped);
				else if (v is IList && !(v is string))
				{
					IList list = (IList)v;
					for (int i = 0; i < list.Count; i++)
						if (list[i] is Object && map.TryGetValue(list[i], out mapped)) list[i] = mapped;
				}
				else if (v is Events.UnityEvent) ((Events.UnityEvent)v).Rebind(map);
			}
		}
	}
}
