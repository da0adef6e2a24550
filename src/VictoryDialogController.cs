/*
 * Creates the victory dialog from a prefab under the canvas and wires it to the game controller
 * and back to this controller. It fills in the title, task and stars, either at once or after a
 * 1.5-second wait. victoryDialog holds the dialog until OnDialogClosed clears it.
 */
using UnityEngine;
using System.Collections;

public class VictoryDialogController : MonoBehaviour {

	public RectTransform canvas;
	public GameObject victoryDialogPrefab;

	private VictoryDialogBehaviour victoryDialog;

	public void OnDialogClosed() {
		victoryDialog = null;
	}

	public void ShowDialog(GameController controller, int levelNumber, int stars) {
		GameObject dialog = Instantiate(victoryDialogPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
		dialog.SetActive(true);
		
		victoryDialog = dialog.GetComponent<VictoryDialogBehaviour>();
		
		victoryDialog.SetLevelNumber(levelNumber);
		victoryDialog.SetGameController(controller);
		victoryDialog.SetVictoryDialogController(this);
		// SetParent keeps the world transform, so local position and scale are reset afterwards.
		victoryDialog.transform.SetParent(canvas);
		victoryDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
		victoryDialog.transform.localScale = new Vector3(1f, 1f, 1f);
		
		string levelTask = LevelTaskManager.Instance.GetLevelTaskDescription(levelNumber);
		victoryDialog.SetLevelTask(levelTask);

		victoryDialog.SetStars(stars);
		Debug.Log("VictoryDialogController: shown");
	}

	public void ShowDialogAfterDelay(GameController controller, int levelNumber, int stars) {
		StartCoroutine(ShowDialogAsync(controller, levelNumber, stars));
	}
	
	IEnumerator ShowDialogAsync(GameController controller, int levelNumber, int stars) {
		// WaitForSeconds counts scaled game time, so a time scale of zero holds the dialog back.
		yield return new WaitForSeconds(1.5f);
		ShowDialog(controller, levelNumber, stars);
	}
}
