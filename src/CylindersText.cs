/*
 * Drives a row of nine letter cylinders as one display. Awake gathers them into an array and fills
 * every face with random alphabet letters. SetText centres a word on the row, sending one
 * character to each covered cylinder and an empty string to the rest. IsCylindersTextReady lets
 * callers wait until the spins finish, and since each cylinder ignores text it already shows, only
 * changed positions animate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;

public class CylindersText : MonoBehaviour {

	/// <summary>
	/// The row holds this many cylinders, and SetText centres words of up to this length.
	/// </summary>
	private const int LETTERS = 9;

	public CylinderSixEdgedText cylinder1;
	public CylinderSixEdgedText cylinder2;
	public CylinderSixEdgedText cylinder3;
	public CylinderSixEdgedText cylinder4;
	public CylinderSixEdgedText cylinder5;
	public CylinderSixEdgedText cylinder6;
	public CylinderSixEdgedText cylinder7;
	public CylinderSixEdgedText cylinder8;
	public CylinderSixEdgedText cylinder9;

	private CylinderSixEdgedText[] cylinders;

	// Use this for initialization
	void Awake () {
		cylinders = new CylinderSixEdgedText[] {cylinder1, cylinder2, cylinder3, cylinder4, cylinder5, cylinder6, cylinder7, cylinder8, cylinder9};
		ResetCylinders ();
	}
	
	void Start () {
	}

	private void ResetCylinders() {
        // Each face of each cylinder gets its own random letter, so letters may repeat;
        // ResetRotation first puts each cylinder back to angle zero.
        char[] letters = Singleton<Dictionary>.Instance.GetAlphabet();
        foreach (CylinderSixEdgedText cylinder in cylinders) {
            cylinder.ResetRotation();
            TextMeshPro[] cylinderLetters = cylinder.GetLetters();

            foreach (TextMeshPro letter in cylinderLetters) {
                string text = letters[UnityEngine.Random.Range(0, letters.Length)].ToString();
                letter.text = text;
            }
        }
	}

	/// <summary>
	/// Fills the row with random letters again rather than blanking it.
	/// </summary>
	public void ClearText() {
		ResetCylinders ();
	}

	/// <summary>
	/// True only when no cylinder is spinning, so callers can wait until every new letter has
	/// settled.
	/// </summary>
	public bool IsCylindersTextReady() {
        foreach (CylinderSixEdgedText cylinder in cylinders) {
            if (cylinder.IsRotating()) {
                return false;
            }
        }
        return true;
	}

	public void SetText(string text) {
        Debug.Log("CylindersText: set text - " + text);
		// Integer division centres the word and leans left when the gap is odd: a 4-letter word
		// gives (9-4)/2 = 2, filling cylinders 2 to 5 and blanking 0, 1 and 6 to 8.
		int startIndex = (LETTERS - text.Length) / 2;

		for (int index = 0; index<startIndex; index++) {
			// Blanks also go through SetText, so a cylinder that is already blank stays still,
			// while one showing a letter spins to empty.
			cylinders [index].SetText (string.Empty);
		}

		int textIndex = 0;
		char[] chars = text.ToCharArray ();
		for (int cylinderIndex=startIndex; cylinderIndex< startIndex+text.Length; cylinderIndex++) {
			cylinders [cylinderIndex].SetText (chars [textIndex++].ToString());
		}

		for (int cylinderIndex=startIndex+text.Length; cylinderIndex<LETTERS; cylinderIndex++) {
			cylinders [cylinderIndex].SetText (string.Empty);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
