/*
 * Creates a dialog from a prefab for a spell, attaches it under the canvas, and hands it the spell
 * through its SpellDialogBehaviour.
 */
using UnityEngine;
using static SpellBoard;

public class SpellDialogController : MonoBehaviour {

	public RectTransform canvas;
	public GameObject spellDialogPrefab;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowDialog (Spell spell){
		GameObject newDialogGO = Instantiate(spellDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		newDialogGO.SetActive(true);
		SpellDialogBehaviour scriptBehaviour = newDialogGO.GetComponent<SpellDialogBehaviour>();
		Debug.Log ("SpellDialogController: showing dialog " + spell);
		// The dialog is parented first; local position and scale are then reset, placing it at the
		// canvas's local origin at unit scale.
		scriptBehaviour.transform.SetParent(canvas);
		scriptBehaviour.transform.localPosition = new Vector3 (0, 0, 0);
		scriptBehaviour.transform.localScale = new Vector3 (1, 1, 1);
		scriptBehaviour.SetSpell (spell);
	}
}
