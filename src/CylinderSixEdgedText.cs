/*
 * Animates one six-sided letter cylinder. SetText starts a coroutine that spins the transform a
 * full turn around X over a random 0.4 to 1.2 seconds. Once the spin passes halfway it swaps the
 * front face's text, then snaps back to zero and plays a tick sound. The rotating flag blocks a
 * second spin from starting and is what callers poll through IsRotating.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CylinderSixEdgedText : MonoBehaviour {

	public TextMeshPro letter1;
	public TextMeshPro letter2;
	public TextMeshPro letter3;
	public TextMeshPro letter4;
	public TextMeshPro letter5;
	public TextMeshPro letter6;

	private TextMeshPro[] letters;

	private bool rotating = false;
	 
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Builds the face array on the first call, so it works even before Start has run; the six
	/// faces keep their inspector order.
	/// </summary>
	public TextMeshPro[] GetLetters() {

		if (letters == null) {
			letters = new TextMeshPro[] { letter1, letter2, letter3, letter4, letter5, letter6 };
		}

		return letters;
	}

	public void ResetRotation() {
		transform.eulerAngles = new Vector3(0, 0, 0);
	}

	public void SetText(string text) {
		// Does nothing while a spin is running or when letter1 already shows the text, so
		// repeating the same text causes no animation.
		if (rotating || text.Equals(letter1.text)) return;
		rotating = true;
		StartCoroutine (RotateAndSetLetter (text));
	}
		
	public bool IsRotating() {
		return rotating;
	}

	IEnumerator RotateAndSetLetter(string text) {
		float rotationTime = Random.Range (0.4f, 1.2f);

		bool changed = false;

		float elapsed = 0.0f;
		float start = Time.time;
		while (elapsed < rotationTime)
		{
			yield return new WaitForEndOfFrame ();

			elapsed = Time.time - start;
			// For example, with rotationTime 0.8 an elapsed time of 0.5 gives 225 degrees, which
			// is past the point where the face text changes.
			float angle = (elapsed / rotationTime) * 360.0f;
			transform.eulerAngles = new Vector3(angle, 0, 0);

			// The swap happens once the face has turned past 180 degrees and is facing away, so
			// the change is hidden mid-spin.
			if (angle > 180.0f && !changed) {
				changed = true;
				letter1.text = text;
			}
		}

		// The last frame's angle can overshoot 360, so the cylinder is snapped back to zero before
		// the flag is cleared.
		transform.eulerAngles = new Vector3(0, 0, 0);
		letter1.text = text;
		rotating = false;

        MusicPlayer.Instance.PlayWordToFindLetterTick();
	}
}
