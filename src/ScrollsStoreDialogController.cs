/*
 * Spawns the scroll store dialog on the canvas, resets its position and scale, and passes in
 * MapController and Purchaser.
 */
using UnityEngine;

public class ScrollsStoreDialogController : MonoBehaviour {

    public RectTransform canvas;
    public GameObject scrollsStorePrefab;
    public Purchaser purchaser;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Always returns true.
    /// </summary>
    public bool ShowDialog(MapController mapController)
    {
        GameObject dialog = Instantiate(scrollsStorePrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        dialog.SetActive(true);
        ScrollsStoreDialogBehaviour dialogBehaviour = dialog.GetComponent<ScrollsStoreDialogBehaviour>();
        dialogBehaviour.transform.SetParent(canvas);
        dialogBehaviour.transform.localPosition = new Vector3(0, 0, 0);
        dialogBehaviour.transform.localScale = new Vector3(1, 1, 1);
        dialogBehaviour.SetMapController(mapController);
        dialogBehaviour.SetPurchaser(purchaser);
        return true;
    }
}
