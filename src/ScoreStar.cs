/*
 * One score star that switches between full and empty sprites and, when filled with animation,
 * restarts an optional particle effect on its single child. It also runs in edit mode, so
 * initialFull shows in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ScoreStar : MonoBehaviour {

    public Sprite fullStar;
    public Sprite emptyStar;
    public bool initialFull;

    private Image starImage;
    private bool full;
    private ParticleSystem particles;

    public bool IsFull()
    {
        return full;
    }

    public void SetFullStar(bool full, bool animate)
    {
        this.full = full;
        starImage.sprite = full ? fullStar : emptyStar;
        // Emission stays off from Awake until the first animated fill; emptying the star does not
        // stop particles that are already playing.
        if (animate && full && particles != null)
        {
            particles.enableEmission = true;
            particles.Clear();
            particles.Play();
        }
    }

    void Awake()
    {
        starImage = GetComponent<Image> ();
        SetFullStar(initialFull, false);

        // Particles are looked up only when there is exactly one child; otherwise the field stays
        // null and fills show no particles.
        if (transform.childCount == 1)
        {
            Transform child = transform.GetChild(0);
            particles = child.GetComponent<ParticleSystem>();
            particles.enableEmission = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
