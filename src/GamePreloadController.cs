/*
 * Routes scene changes through an intermediate "game preload" scene. The static Load methods store
 * the wanted target in a static field, then open the preload scene. That scene's Start shows the
 * preload image, forces a garbage collection and starts a coroutine. The coroutine waits for the
 * end of the frame and then loads the stored scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GamePreloadController : MonoBehaviour {

	public PreloadImage preloadImage;

	enum LevelToLoad {
		GAME,
		MAP,
		MENU
	};

	/// <summary>
	/// Static, so the choice survives the unload of the calling scene; it is GAME when nothing else
	/// was requested.
	/// </summary>
	static LevelToLoad levelToLoad = LevelToLoad.GAME;

	public static void LoadGameScene() {
		Debug.Log ("GamePreloadController: LoadGameScene");
		levelToLoad = LevelToLoad.GAME;
		SceneManager.LoadScene ("game preload");
	}

	public static void LoadMapScene() {
		Debug.Log ("GamePreloadController: LoadMapScene");
		levelToLoad = LevelToLoad.MAP;
		SceneManager.LoadScene ("game preload");
	}

	public static void LoadMenuScene() {
		Debug.Log ("GamePreloadController: LoadMenuScene");
		levelToLoad = LevelToLoad.MENU;
		SceneManager.LoadScene ("game preload");
	}

	// Use this for initialization
	void Start () {
		Debug.Log ("GamePreloadController: preload shown");
		preloadImage.Show ();
		System.GC.Collect ();
		StartCoroutine (LoadNextLevelAsync ());
	}

	IEnumerator LoadNextLevelAsync() {

		// Waiting for the end of the frame lets the preload image render before the synchronous
		// load of the next scene starts.
		yield return new WaitForEndOfFrame ();

		Debug.Log ("GamePreloadController: loading the scene = " + levelToLoad);

		switch (levelToLoad) {
		case LevelToLoad.GAME:
			SceneManager.LoadScene ("game");
			break;
		case LevelToLoad.MAP:
			SceneManager.LoadScene ("map");
			break;
		case LevelToLoad.MENU:
			SceneManager.LoadScene ("menu");
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
