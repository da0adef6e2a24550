/*
 * Builds the lose dialog from a prefab under the canvas. It passes the dialog the game controller,
 * the level number and that level's task text from LevelTaskManager. ShowDialog does this at once,
 * and ShowDialogAfterDelay does it after about 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class LoseDialogController : MonoBehaviour {

	public RectTransform canvas;
	public GameObject loseDialogPrefab;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowDialog(GameController controller, int levelNumber) {
		GameObject dialog = Instantiate(loseDialogPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
		dialog.SetActive(true);

		LoseDialogBehaviour diagBehaviour = dialog.GetComponent<LoseDialogBehaviour>();
		diagBehaviour.SetGameController(controller);
		diagBehaviour.SetLevelNumber(levelNumber);
		// SetParent keeps the world transform, so the local scale and position are reset
		// afterwards to centre the dialog at its prefab size.
		diagBehaviour.transform.SetParent(canvas);

		diagBehaviour.transform.localScale = new Vector3(1f, 1f, 1f);
		diagBehaviour.transform.localPosition = new Vector3(0f, 0f, 0f);

		string levelTask = LevelTaskManager.Instance.GetLevelTaskDescription(levelNumber);
		diagBehaviour.SetLevelTask(levelTask);
	}

	public void ShowDialogAfterDelay(GameController controller, int levelNumber) {
		StartCoroutine(ShowDialogAsync(controller, levelNumber));
	}

	IEnumerator ShowDialogAsync(GameController controller, int levelNumber) {
		float elapsed = 0f;
		float start = Time.time;

		// Checks scaled Time.time once per frame, so the dialog appears on the first frame after
		// 1.5 seconds have passed.
		while (elapsed < 1.5f) {
			elapsed = Time.time - start;
			yield return new WaitForEndOfFrame();
		}
		
		ShowDialog(controller, levelNumber);
	}
}
