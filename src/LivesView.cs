/*
 * Shows remaining lives as up to three star objects, turning on the first count of stars and
 * hiding the rest.
 */
using UnityEngine;

public class LivesView : MonoBehaviour {

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public void SetLives(int count)
    {
        // Counts outside 0 to 3 match no case and leave the stars as they were; for example, 2
        // shows star1 and star2 and hides star3.
        switch (count)
        {
            case 0:
                star1.SetActive(false);
                star2.SetActive(false);
                star3.SetActive(false);
                break;
            case 1:
                star1.SetActive(true);
                star2.SetActive(false);
                star3.SetActive(false);
                break;
            case 2:
                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(false);
                break;
            case 3:
                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(true);
                break;
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
