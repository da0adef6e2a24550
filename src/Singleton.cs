using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance returns the live object of T, or creates a GameObject
/// holding a new T that is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance {
		get {
			// A destroyed object compares equal to null, so a lost instance is found or created again.
			if (instance == null) {
				instance = FindObjectOfType<T>();
				if (instance == null) {
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
			}
			return instance;
		}
	}
}
