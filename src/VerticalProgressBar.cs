/*
 * A vertical progress bar: it sets its RectTransform height to a percent of the height captured in
 * Awake, keeping the width.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalProgressBar : MonoBehaviour {

	public float initialPercent;

	private float width;
	private float height;
	private RectTransform fieldRect;

	void Awake() {
		fieldRect = GetComponent<RectTransform> ();

		width = fieldRect.sizeDelta.x;
		height = fieldRect.sizeDelta.y;

		SetValue (initialPercent);
	}

    public float GetHeight(float percent)
    {
        float p = percent / 100.0f;
        // For example, a designed height of 300 at 25 percent gives 75; values are not clamped.
        float newHeightFactor = p * height;
        return newHeightFactor;
    }

	public void SetValue(float percent) {
		float newHeightFactor = GetHeight(percent);
		fieldRect.sizeDelta = new Vector2(width, newHeightFactor);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
