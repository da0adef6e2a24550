using UnityEngine;

public class BarrelRotator : MonoBehaviour {
	
	Transform gameObj;
	
	
	// Use this for initialization
	void Start () {
		gameObj = GetComponent<Transform>() as Transform;
		
	}
	
	// Update is called once per frame
	void Update () {
		// Turns one degree around Z every frame, so the speed depends on the frame rate.
		gameObj.Rotate(new Vector3(0, 0, 1));
	}
}
