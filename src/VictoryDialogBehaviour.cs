/*
 * Fades a victory dialog in over 0.4 seconds and shows a localized level title, the level task and
 * up to three stars. On the continue click it fades out over one second and then destroys itself.
 * The click calls the GameController and the hide coroutine reports the close to
 * VictoryDialogController, so both setters must run before the click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class VictoryDialogBehaviour : MonoBehaviour {

	VictoryDialogController dialogController;

	private const string LEVEL_TITLE_FORMAT = "Level {0}";
	private const float DIALOG_HIDE_FADE_TIME = 1f;
	private const float DIALOG_SHOW_FADE_TIME = 0.4f;

	public Text levelTitle;
	public Text levelTask;

	public Image star1;
	public Image star2;
	public Image star3;

	private bool hiding = false;
	private GameController controller;
	
	public void SetGameController(GameController controller) {
		this.controller = controller;
	}

	public void SetVictoryDialogController(VictoryDialogController dialogController) {
		this.dialogController = dialogController;
	}

	public void SetLevelNumber(int levelNumber) {
		// The localized header is the format string, with the level number passed as argument
		// zero.
		string levelFormat = LanguageManager.Instance.GetTextValue("choose_level.header");
		levelTitle.text = string.Format(levelFormat, levelNumber);
	}

	public void SetLevelTask(string task) {
		levelTask.text = task;
	}

	// Use this for initialization
	void Start () {
		Debug.Log("VictoryDialogBehaviour: start");
		// The coroutine runs up to its first yield here, so alpha is already 0 before the dialog
		// is drawn.
		StartCoroutine("ShowDialogWithAlpha");
		CanvasGroup group = GetComponent<CanvasGroup>();
		group.alpha = 0;
	}

	public void SetStars(int stars) {
		switch (stars) {
		case 1:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			break;
		case 2:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(false);
			break;
		case 3:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			break;
		// Counts of zero, below zero or above three hide every star.
		default:
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			break;
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnStartClicked() {
		// The hide coroutine sets this flag before its first yield, so a second click during the
		// fade is ignored.
		if (hiding) {
			return;
		}
		StartCoroutine("HideDialogWithAlpha");
		controller.OnWinDialogClickContinue();
	}

	private void RemoveDialog() {
		transform.parent = null;
		Destroy(gameObject);
	}

	IEnumerator ShowDialogWithAlpha() {
		float elapsed = 0f;
		float start = Time.time;
		CanvasGroup group = GetComponent<CanvasGroup>();

		while (elapsed < DIALOG_SHOW_FADE_TIME) {
			elapsed = Time.time - start;
			// At 0.2 seconds alpha is 0.5, and the last pass may compute above 1, so alpha is set
			// to exactly 1 after the loop.
			group.alpha = elapsed / DIALOG_SHOW_FADE_TIME;
			yield return new WaitForEndOfFrame();
		}

		group.alpha = 1f;
	}

	IEnumerator HideDialogWithAlpha() {
		hiding = true;
		dialogController.OnDialogClosed();
		float elapsed = 0f;
		float start = Time.time;
		CanvasGroup group = GetComponent<CanvasGroup>();
		
		while (elapsed < DIALOG_HIDE_FADE_TIME) {
			elapsed = Time.time - start;
			// At 0.25 seconds alpha is 0.75, and the dialog is removed only once it has fully
			// faded.
			group.alpha = 1f - elapsed / DIALOG_HIDE_FADE_TIME;
			yield return new WaitForEndOfFrame();
		}
		
		group.alpha = 0f;
		RemoveDialog();
	}
}
