using UnityEngine;

/// <summary>
/// This class has no behaviour yet, so attaching it changes nothing.
/// </summary>
public class CloseOnBackPressScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
