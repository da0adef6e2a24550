using UnityEngine;

public class TopPanelScaler : MonoBehaviour {

	public GameObject fakeTopPanelForRatioSample;

	// Use this for initialization
	void Start () {
		RectTransform fakeTopPanel = fakeTopPanelForRatioSample.GetComponent<RectTransform> ();
		float height1 = GetComponent<RectTransform> ().rect.height;
		float height2 = fakeTopPanel.rect.height;

		// Scales this panel so its height matches the sample panel, e.g. 200 against 100 gives
		// scale 2; a zero own height divides by zero.
		float ratio = height2 / height1;
		transform.localScale = new Vector3 (ratio, ratio, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
