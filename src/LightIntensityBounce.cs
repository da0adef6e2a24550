/*
 * Fades this object's Image alpha along a cosine wave each frame, with one full cycle every
 * duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;


public class LightIntensityBounce : MonoBehaviour {

	public float duration = 1f;
	public float max = 1.0f;
	public float min;
	public Image lightImage;
	void Start () {

		lightImage = this.GetComponent<Image> ();


	}

	void Update ()
	{
		var t = Time.time;
		var phase = t / duration * 2f * Mathf.PI;
		// At t = duration / 2 the cosine is -1, so alpha becomes min - max.
		var alpha = (Mathf.Cos (phase) * max) + min;

		lightImage.canvasRenderer.SetAlpha (alpha);
	}
}
