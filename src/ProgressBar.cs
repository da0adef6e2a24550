/*
 * A horizontal bar that shows a percent by resizing its own RectTransform width relative to the
 * width it had in Awake, keeping the original height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

	public Image croppedImage;
	public float initialPercent;

	private float width;
	private float height;
	private RectTransform fieldRect;
	private float percents;

	void Awake() {
		fieldRect = GetComponent<RectTransform> ();

		// The full size is read once, and later calls scale from it: 50 gives half the designed
		// width. Values are not clamped, so 150 gives one and a half times that width.
		width = fieldRect.sizeDelta.x;
		height = fieldRect.sizeDelta.y;

		SetValue (initialPercent);
	}

	public float GetWidth(float percent) {
		float p = percent / 100.0f;
		float newWidthFactor = p * width;
		return newWidthFactor;
	}

	public void SetValue(float percent) {
        // GetValue returns the last percent set, not the measured width.
        percents = percent;
		float newWidthFactor = GetWidth (percent);
		fieldRect.sizeDelta = new Vector2(newWidthFactor, height);
	}

    public float GetValue()
    {
        return percents;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

}
