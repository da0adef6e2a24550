using UnityEngine;
using UnityEngine.UI;


public class GhostHideScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void HideGhost ()
	{
		Debug.Log ("hidding ghost");
		// Only one object tagged "Ghost" is returned, even when several exist.
		var ghost = GameObject.FindGameObjectWithTag ("Ghost");
		Animator animator = ghost.GetComponent<Animator> ();
		animator.CrossFade ("GhostAnimation_HiddenByTree", .05f);
	}

	/// <summary>
	/// Unity calls this on a tap or click only if the object has a collider.
	/// </summary>
	void OnMouseDown(){
		HideGhost ();
	}
}
