/*
 * Shows or transitions a loading overlay by setting its CanvasGroup alpha to a starting value and
 * then playing a named Animator state on layer 0.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PreloadImage : MonoBehaviour {

	public const float ANIMATION_DURATION = 0.5f;

	public Text message;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show() {
		Debug.Log ("PreloadImage: shown");

		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 1.0f;

		Animator anim = this.GetComponent<Animator>();
		anim.Play ("PreloadImageVisible", 0);
	}

	public void TransitionOut() {
		// Alpha is set before the clip starts, so the overlay begins from a known opacity whatever
		// an earlier clip left behind.
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0.0f;

		Animator anim = this.GetComponent<Animator>();
		anim.Play ("PreloadImageFadeIn", 0);
	}

	public void TransitionIn() {
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 1.0f;

		Animator anim = this.GetComponent<Animator>();
		anim.Play ("PreloadImageFadeOut", 0);
	}
	
}
