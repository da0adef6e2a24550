/*
 * Creates the locked-act dialog from a prefab, places it under the canvas and hands it the map
 * controller. Two entry points then choose which message it shows. The dialog removes itself, so
 * nothing here keeps a reference to it.
 */
using UnityEngine;

public class NextActDialogController : MonoBehaviour {

    public RectTransform canvas;
    public GameObject nextActPrefab;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public NextActDialogBehaviour BuildNextActDialogBehaviour(MapController mapController) {
        GameObject createdOverlay = Instantiate(nextActPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        createdOverlay.SetActive(true);
        NextActDialogBehaviour nextActDialog = createdOverlay.GetComponent<NextActDialogBehaviour>();
        // SetParent keeps world position by default, which alters local values, so position and
        // scale are reset next to centre it at its prefab size.
        nextActDialog.transform.SetParent(canvas);

        nextActDialog.transform.localPosition = new Vector3(0, 0, 0);
        nextActDialog.transform.localScale = new Vector3(1, 1, 1);
        nextActDialog.SetMapController(mapController);
        return nextActDialog;
    }

    public bool ShowDialogSolveLevel(MapController mapController, int lastLevel) {
        NextActDialogBehaviour dialog = BuildNextActDialogBehaviour(mapController);
        dialog.SetNeedToSolve(lastLevel);
        // Returns true unconditionally; the dialog is always built.
        return true;
    }

    public bool ShowDialogMoreStars(MapController mapController, int starsRequired) {
        NextActDialogBehaviour dialog = BuildNextActDialogBehaviour(mapController);
        dialog.SetStarsRequired(starsRequired);
        return true;
    }
}
