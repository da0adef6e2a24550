/*
 * Opens the pause dialog and relays its buttons to the game controller. The controller stored in
 * ShowPauseDialog is what the button handlers later call. A non-null dialog reference is the
 * paused state, set on show and cleared through OnDialogClosed.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PauseDialogController : MonoBehaviour {

    public Blur mainBlur;
    public Blur barrelBlur;
    public RectTransform canvas;
    public GameObject pauseDialogPrefab;

    PauseDialogBehaviour pauseDialog;
    GameController gameController;

    public void OnDialogClosed() {
        pauseDialog = null;
    }

    public void OnResumePressed() {
        gameController.OnPauseDialogResumeClicked();    
    }

    public void OnExitPressed() {
        // Both blurs are switched on before the game controller is told to exit.
        mainBlur.enabled = true;
        barrelBlur.enabled = true;

        gameController.OnPauseDialogExitClicked();
    }

    /// <summary>
    /// Returns true when a back press was consumed by closing the open dialog, false when nothing
    /// was paused.
    /// </summary>
    public bool OnBackPressed() {
        if(pauseDialog != null) {
            pauseDialog.CloseDialog();
            return true;
        } else {
            return false;
        }
    }

    public bool IsPaused() {
        return (pauseDialog != null);
    }

    public void ShowPauseDialog(GameController controller) {
        gameController = controller;

        GameObject createdOverlay = Instantiate(pauseDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        createdOverlay.SetActive(true);

        // Assigning this is what makes IsPaused true until OnDialogClosed clears it.
        pauseDialog = createdOverlay.GetComponent<PauseDialogBehaviour>();
        pauseDialog.SetPauseDialogController(this);
        // Reparenting keeps world position, so local position and scale are reset to centre the
        // dialog at prefab size.
        pauseDialog.transform.SetParent(canvas);
        pauseDialog.transform.localPosition = new Vector3(0, 0, 0);
        pauseDialog.transform.localScale = new Vector3(1, 1, 1);
        // The dialog receives the blur effects to control while it is shown.
        pauseDialog.SetBlurs(mainBlur, barrelBlur);
        pauseDialog.Show();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
