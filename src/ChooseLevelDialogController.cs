/*
 * Opens the level-choice dialog on the map canvas and relays its events. A Start press goes on to
 * the map controller given in ShowDialog, and the dialog reports when it closes. While a dialog is
 * open and not yet hiding, chooseLevelDialog holds it, and this is what lets the back key close
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChooseLevelDialogController : MonoBehaviour {

    public RectTransform canvas;

    public GameObject chooseLevelDialogPrefab;

    private ChooseLevelDialogBehaviour chooseLevelDialog;
    
    private MapController mapController;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void OnStartClicked(int levelNumber) {
        mapController.OnLevelStartClicked(levelNumber);
    }
    
    public void OnDialogClosed() 
	{
        chooseLevelDialog = null;
    }
    
    /// <summary>
    /// Returns true when the back key was used to close an open dialog, and false when there was
    /// nothing to close.
    /// </summary>
    public bool OnBackKeyPressed() 
	{
        if (chooseLevelDialog != null) {
            chooseLevelDialog.OnCloseClicked();
            return true;
        }
        
        return false;
    }

    public void ShowDialog(MapController mapController, int levelNumber) {
        this.mapController = mapController;
        
        GameObject chooseLevelDialogGam = (GameObject) Instantiate(chooseLevelDialogPrefab,
                new Vector3(0, 0, 0), Quaternion.identity);
        chooseLevelDialogGam.SetActive(true);
        chooseLevelDialog = chooseLevelDialogGam.GetComponent<ChooseLevelDialogBehaviour>();
        
        chooseLevelDialog.SetLevelNumber(levelNumber);
        chooseLevelDialog.SetChooseLevelDialogController(this);
        
        // SetParent keeps the world position by default, so the local position is reset to the
        // canvas centre afterwards.
        chooseLevelDialog.transform.SetParent(canvas);
        chooseLevelDialog.transform.localPosition = new Vector3(0, 0, 0);
        
        string levelTask = Singleton<LevelTaskManager>.Instance.GetLevelTaskDescription(levelNumber);
        chooseLevelDialog.SetLevelTask(levelTask);
        int stars = Singleton<LevelManager>.Instance.GetStarsCount(levelNumber);
        chooseLevelDialog.SetStars(stars);
    }
}
