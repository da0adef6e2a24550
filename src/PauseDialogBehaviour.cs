/*
 * Runs an open pause dialog. Show turns on the two blur effects given to SetBlurs. Continuing,
 * exiting or tapping outside turns them off, tells the PauseDialogController and destroys the
 * dialog object.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PauseDialogBehaviour : MonoBehaviour {

	public GameObject buttons;

	private PauseDialogController dialogController;

	private Blur mainBlur;
	private Blur barrelBlur;

	public void SetBlurs(Blur mainBlur, Blur barrelBlur) {
		this.mainBlur = mainBlur;
		this.barrelBlur = barrelBlur;
	}

	public void SetPauseDialogController(PauseDialogController controller) {
		dialogController = controller;
	}

	public void Show() {
		mainBlur.enabled = true;
		barrelBlur.enabled = true;
	}

	/// <summary>
	/// Resume is reported before the dialog closes, but exit closes first and reports afterwards.
	/// </summary>
	public void OnContinueClicked() {
		dialogController.OnResumePressed();
		CloseDialog();
	}

	public void OnExitClicked() {
		CloseDialog();
		dialogController.OnExitPressed();
	}

	public void OnTapOutsideDialog() {
		OnContinueClicked();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void DisableBlur() {
	}

	public void CloseDialog() {
		mainBlur.enabled = false;
		barrelBlur.enabled = false;
		dialogController.OnDialogClosed();

		// Detaching removes the dialog from the canvas straight away, since Destroy only takes
		// effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
	}
}
