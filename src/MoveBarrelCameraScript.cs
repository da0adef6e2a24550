/*
 * Shifts the camera's viewport x once at start to suit the screen shape, using the main canvas's
 * size multiplied by its scale factor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveBarrelCameraScript : MonoBehaviour {

	#region Constants used to adjust the screen.

	private const float RATIO_16_TO_9 = 16f/9f;

	private const float MAGIC_CORRECTION = 0.26f;

	#endregion

	public Canvas mainCanvas;

	// Use this for initialization
	void Start () {
		// Without a canvas the viewport is left unchanged.
		if (mainCanvas != null) {
			Camera cam = GetComponent<Camera> ();

			Rect camRect = cam.rect;

			float xCoord = cam.rect.x;

			RectTransform mainCanvasRT = mainCanvas.GetComponent<RectTransform> ();

			float width = mainCanvasRT.rect.width * mainCanvas.scaleFactor;
			float height = mainCanvasRT.rect.height * mainCanvas.scaleFactor;

			float heightToWidth = height / width;

			// ratio is 1, and so gives no shift, when height/width equals 16/9; for example, 1.5
			// gives 0.84375, moving x left by 0.26 × 0.15625 ≈ 0.041.
			float ratio = heightToWidth / RATIO_16_TO_9;

			float newXCoord = xCoord - MAGIC_CORRECTION * (1-ratio);

			camRect.x = newXCoord;

			cam.rect = camRect;
			Debug.Log("MoveBarrelCameraScript: viewport X = " + newXCoord + ", ratio change = " + ratio);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}
