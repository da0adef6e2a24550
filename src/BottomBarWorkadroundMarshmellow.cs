/*
 * Waits one frame, turns the screen to landscape, waits another frame, turns it back to portrait,
 * then after 0.2 seconds loads the menu scene.
 */
using UnityEngine;
using System.Collections;

// attach to root canvas
public class BottomBarWorkadroundMarshmellow : MonoBehaviour {

	void Start () {
		StartCoroutine(ChangeOrientation());
	}

	IEnumerator ChangeOrientation() {
		yield return new WaitForEndOfFrame();
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		yield return new WaitForEndOfFrame();
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForSeconds(0.2f);
		Application.LoadLevel("menu");
	}

	void Update () {
	}
}
