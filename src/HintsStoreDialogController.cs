/*
 * Creates the hint store from its prefab at the centre of the canvas with unit scale, and hands it
 * the map controller and this object's purchaser. ShowDialog returns true whenever it completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintsStoreDialogController : MonoBehaviour 
{
	public RectTransform canvas;

	public GameObject hintsStorePrefab;
    
    public Purchaser purchaser;
    
    void Start() 
    {
    }
    
    void Update() 
    {
    }

	public bool ShowDialog(MapController mapController) 
    {
        GameObject hintsStoreGam = (GameObject) Instantiate(hintsStorePrefab,
                new Vector3(0, 0, 0), Quaternion.identity);
        hintsStoreGam.SetActive(true);
        HintsStoreDialogBehaviour hintsStore = hintsStoreGam.GetComponent<HintsStoreDialogBehaviour>();
        hintsStore.transform.SetParent(canvas);
        hintsStore.transform.localPosition = new Vector3(0, 0, 0);
        // Unit scale undoes the scale adjustment that SetParent would otherwise keep for the
        // canvas.
        hintsStore.transform.localScale = new Vector3(1, 1, 1);

        hintsStore.SetMapController(mapController);
        hintsStore.SetPurchaser(purchaser);
        
		return true;
	}

}
