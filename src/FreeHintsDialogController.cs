/*
 * Creates a free-reward dialog from the prefab, places it at the centre of the canvas and hands it
 * the reward type and the map controller it reports back to.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeHintsDialogController : MonoBehaviour {

    public RectTransform canvas;

    public GameObject freeHintsPrefab;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public bool ShowDialog(MapController mapController, MapController.RewardType rewardType) {

        GameObject freeHintsGam = (GameObject) Instantiate(freeHintsPrefab,
                new Vector3(0, 0, 0), Quaternion.identity);
        freeHintsGam.SetActive(true);
        FreeHintsDialogBehaviour freeHints = freeHintsGam.GetComponent<FreeHintsDialogBehaviour>();
        freeHints.transform.SetParent(canvas);
        freeHints.transform.localPosition = new Vector3(0, 0, 0);
        // Scale is reset because SetParent keeps world scale by default, which would otherwise
        // adjust the local scale for the canvas's own scale.
        freeHints.transform.localScale = new Vector3(1, 1, 1);

        freeHints.SetRewardType(rewardType);
        freeHints.SetMapController(mapController);
        
        return true;
    }
}
