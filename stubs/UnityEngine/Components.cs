// Stand-in for the engine's (Unity's) built-in components the scripts use: Animator (no clips;
// states, parameters and an optional controller table), sound, particles, sprites, camera and
// canvas parts. Nothing is rendered; what would be heard or seen is logged or kept as a value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo(string state) { this.state = state; }
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>One state of a controller table, as a controller file would hold it.</summary>
	public class AnimatorState
	{
		public string name;
		public string next;
		public float after;
		public string eventMethod;
		public int? eventArgument;
		public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		/// <summary>The controller table; the first state is the default one. May be empty.</summary>
		public List<AnimatorState> states = new List<AnimatorState>();
		[NonSerialized] string current;
		[NonSerialized] float stateTime;
		[NonSerialized] bool entered;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		/// <summary>Host: adds a state to this animator's controller table.</summary>
		public Animator AddState(string name, string next = null, float after = 0f, string eventMethod = null, int? eventArgument = null, params StateMachineBehaviour[] behaviours)
		{
			states.Add(new AnimatorState { name = name, next = next, after = after, eventMethod = eventMethod, eventArgument = eventArgument, behaviours = behaviours });
			return this;
		}

		public string CurrentState { get { return current; } }
		public void Play(string stateName) { Enter(stateName); }
		/// <summary>
		/// Layer and normalized time are ignored, and CrossFade switches at once with no blend,
		/// while Unity honours both and blends over the transition duration.
		/// </summary>
		public void Play(string stateName, int layer) { Enter(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { Enter(stateName); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		/// <summary>
		/// The layer index is ignored, and IsName matches only the bare state name, while Unity
		/// also accepts the layer-qualified full name.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(current); }

		AnimatorState Find(string name) { return states.Find(s => s.name == name); }

		void Enter(string stateName)
		{
			AnimatorState old = current == null ? null : Find(current);
			if (old != null)
				foreach (StateMachineBehaviour b in old.behaviours) b.OnStateExit(this, new AnimatorStateInfo(current), 0);
			current = stateName;
			stateTime = 0f;
			entered = true;
			AnimatorState state = Find(stateName);
			if (state == null) return;
			foreach (StateMachineBehaviour b in state.behaviours) b.OnStateEnter(this, new AnimatorStateInfo(current), 0);
			// An animation event may name a coroutine; the engine starts it.
			if (state.eventMethod != null && current == stateName)
				foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
				{
					object result = EngineDriver.Call(mb, state.eventMethod, state.eventArgument.HasValue ? (object)state.eventArgument.Value : null);
					if (result is System.Collections.IEnumerator) EngineDriver.StartCoroutine(mb, (System.Collections.IEnumerator)result);
				}
		}

		internal void Tick(float deltaTime)
		{
			if (!entered)
			{
				if (states.Count > 0) Enter(states[0].name);
				entered = true;
				return;
			}
			AnimatorState state = current == null ? null : Find(current);
			if (state == null || state.next == null) return;
			stateTime += deltaTime * speed;
			if (stateTime >= state.after) Enter(state.next);
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing && enabled; } }
		public void Play()
		{
			playing = true;
			Debug.Log("Sound: " + (clip != null ? clip.name : name) + (loop ? " (loop)" : ""));
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// The volume scale is ignored; the clip's name is only logged.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { Debug.Log("Sound: " + (clip != null ? clip.name : "(none)")); }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		[NonSerialized] public int emitted;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		public void Emit(int count) { emitted += count; }
		/// <summary>
		/// Emit only adds to a counter, and this flag is never cleared, so isPlaying stays true,
		/// unlike Unity, where it turns false once the system stops.
		/// </summary>
		public void Play() { playing = true; }
		public void Clear() { emitted = 0; }
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineDriver.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null && go.GetComponent<Camera>().enabled)
						return go.GetComponent<Camera>();
				return null;
			}
		}
		/// <summary>
		/// Returns the screen point unchanged, with no projection through the camera, unlike Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class CanvasRenderer : Component
	{
		public float alpha = 1f;
		public void SetAlpha(float value) { alpha = value; }
	}
}
