/*
 * Scales this UI element uniformly by how much taller the canvas is than a 16:9 portrait screen,
 * measured once at start. If no canvas is assigned or found by tag, the scale stays 1.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class DialogExpandScaler : MonoBehaviour {

	private const float RATIO_16_TO_9 = 16.0f / 9.0f;

	public Canvas canvas;

	// Use this for initialization
	void Start () {
		
		if (canvas == null) {
			Debug.LogError ("DialogExpandScaler: canvas is null, trying to recover");

			GameObject canvasGameObject = GameObject.FindGameObjectWithTag("Canvas");
			if (canvasGameObject != null) {
				canvas = canvasGameObject.GetComponent<Canvas>();
			} else {
				Debug.LogError ("DialogExpandScaler: no object with tag Canvas, scale failed");
			}
		}

		float sizeCoeff = 1.0f;
		if (canvas != null) {

			RectTransform canvasRT = canvas.GetComponent<RectTransform>();

			float canvasWidth = canvasRT.rect.width * canvas.scaleFactor;
			float canvasHeight = canvasRT.rect.height * canvas.scaleFactor;

			float screenRatio = canvasHeight / canvasWidth;

			Debug.Log ("DialogExpandScaler: canvas height = " + canvasHeight + ", canvas width = " + canvasWidth);

			// Height over width is compared with 16/9, so a 1080 by 1920 screen gives exactly 1,
			// while 1080 by 2340 gives 2.167 / 1.778, about 1.22, enlarging the dialog.
			sizeCoeff = screenRatio / RATIO_16_TO_9;

			Debug.Log ("DialogExpandScaler: canvas scale = " + canvas.scaleFactor + ", dialog scale = " + sizeCoeff);
		}

		RectTransform rt = this.GetComponent<RectTransform> ();
		// Z stays 1 so only the flat UI dimensions change.
		rt.localScale = new Vector3 (sizeCoeff, sizeCoeff, 1.0f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

}
