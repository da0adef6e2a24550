/*
 * Shows the rate dialog at most once per threshold level, storing in PlayerPrefs the highest level
 * it was offered for.
 */
using UnityEngine;

public class RateDialogController : MonoBehaviour {

    private const string RATE_OFFER_KEY = "rate_offer";

    public RectTransform canvas;
    public GameObject rateDialogPrefab;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public bool ShowDialog(int level)
    {
        // Example: stored -1, so level 6 shows and stores 6. A later 6 returns false, and once 17
        // is stored, 6 never shows again. Returns whether it was shown.
        int rateOfferLevel = PlayerPrefs.GetInt(RATE_OFFER_KEY, -1);
        if (rateOfferLevel >= level)
        {
            return false;
        }
        PlayerPrefs.SetInt(RATE_OFFER_KEY, level);

        GameObject rateDialog = Instantiate(rateDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        rateDialog.SetActive(true);
        RateDialogBehaviour rateDialogBehaviour = rateDialog.GetComponent<RateDialogBehaviour>();
        rateDialogBehaviour.transform.SetParent(canvas);
        rateDialogBehaviour.transform.localPosition = new Vector3(0, 0, 0);
        rateDialogBehaviour.transform.localScale = new Vector3(1, 1, 1);
        return true;
    }
}
