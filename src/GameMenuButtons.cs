using UnityEngine;

public class GameMenuButtons : MonoBehaviour {

	public GameController gameController;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Loads the map scene directly, without going through the preload scene used elsewhere.
	/// </summary>
	public void OnPauseButtonClicked() {
		Application.LoadLevel("map");
	}

	public void OnTest() {
		GamePreloadController.LoadGameScene ();
	}
}
