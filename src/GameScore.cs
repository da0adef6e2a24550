/*
 * Shows the score as a progress bar with three stars. Each star is the first child of a marker
 * line image. A star lights once the filled width, the score percent of this panel's width,
 * reaches that line's local x position. SetScoreProgress updates the bar and then lights or dims
 * the stars. GetStarsFromProgress and GetProgressFromStars convert between percents and star
 * counts using the same line positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScore : MonoBehaviour {

    public ProgressBar scoreBar;

    public Image line1;
    public Image line2;
    public Image line3;

    private ScoreStar star1;
    private ScoreStar star2;
    private ScoreStar star3;

    private bool animationEnabled = true;

    /// <summary>
    /// Expects the ScoreStar to be child 0 of the line; Awake sets the star fields so they exist
    /// before any score update.
    /// </summary>
    private ScoreStar getStarFromLine(Image line)
    {
        Transform star = line.transform.GetChild(0);
        return star.GetComponent<ScoreStar>();
    }

    private void Awake()
    {
        star1 = getStarFromLine(line1);
        star2 = getStarFromLine(line2);
        star3 = getStarFromLine(line3);
    }

    public int GetStarsFromProgress(float percents)
    {
        float width = GetComponent<RectTransform>().rect.width;
        // For example, a 400-unit panel at 50 percent gives 200, which passes every line placed at
        // x of 200 or less.
        float currentWidthFactor = width * percents / 100.0f;
        int result = 0;

        // Each line is tested on its own, so the result is simply how many thresholds are reached.
        if (currentWidthFactor >= line1.rectTransform.localPosition.x)
            result++;
        if (currentWidthFactor >= line2.rectTransform.localPosition.x)
            result++;
        if (currentWidthFactor >= line3.rectTransform.localPosition.x)
            result++;

        return result;
    }

    /// <summary>
    /// The inverse of GetStarsFromProgress: the percent at which the given number of stars light,
    /// 0 for no star.
    /// </summary>
    public float GetProgressFromStars(int stars)
    {
        Image[] lines = { line1, line2, line3 };
        // Counts above three are clamped to the third line; for example, 2 stars with line2 at x
        // 240 on a 400-wide panel returns 60.
        if (stars <= 0)
            return 0;
        float width = GetComponent<RectTransform>().rect.width;
        return lines[Mathf.Min(stars, 3) - 1].rectTransform.localPosition.x / width * 100.0f;
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void LightStarsIfNeeded(float score)
    {
        float width = GetComponent<RectTransform>().rect.width;
        float currentWidthFactor = width * score / 100.0f;

        // A star changes only when its state differs, so the particles play once per crossing and
        // not on every update; dropping below a line empties the star again.
        if (currentWidthFactor >= line1.rectTransform.localPosition.x)
        {
            if (!star1.IsFull())
            {
                Debug.Log("star 1 was lighten");
                star1.SetFullStar(true, animationEnabled);
            }
        } else if(star1.IsFull())
        {
            star1.SetFullStar(false, animationEnabled);
        }

        if (currentWidthFactor >= line2.rectTransform.localPosition.x)
        {
            if (!star2.IsFull())
            {
                Debug.Log("star 2 was lighten");
                star2.SetFullStar(true, animationEnabled);
            }
        } else if (star2.IsFull())
        {
            star2.SetFullStar(false, animationEnabled);
        }

        if (currentWidthFactor >= line3.rectTransform.localPosition.x)
        {
            if (!star3.IsFull())
            {
                Debug.Log("star 3 was lighten");
                star3.SetFullStar(true, animationEnabled);
            }
        } else if (star3.IsFull())
        {
            star3.SetFullStar(false, animationEnabled);
        }
    }

    /// <summary>
    /// When disabled, stars switch sprite without the particle burst.
    /// </summary>
    public void SetAnimationEnabled(bool enabled)
    {
        animationEnabled = enabled;
    }

    public void SetScoreProgress(float score)
    {
        
        scoreBar.SetValue(score);
        LightStarsIfNeeded(score);
    }
}
