/*
 * Rate dialog buttons: Yes opens a store link, then both buttons close the dialog.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RateDialogBehaviour : MonoBehaviour {

    public void OnYesClicked()
    {
        Application.OpenURL("market://details?id=by.elvaria.worderland.proto");
        RemoveDialog();
    }

    public void OnNoClicked()
    {
        RemoveDialog();
    }

    /// <summary>
    /// Unparented before Destroy so it leaves the canvas at once.
    /// </summary>
    private void RemoveDialog()
    {
        transform.parent = null;
        Destroy(gameObject);
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
