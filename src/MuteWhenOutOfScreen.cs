/*
 * Scales an AudioSource's volume each frame from where this UI element sits vertically on screen,
 * and silences it while sound is disabled in the player stats. The inspector volume is captured
 * once in Start as the ceiling. After that, Update overwrites the volume every frame. It either
 * fades toward the screen centre or fades in as the element rises from below the bottom edge.
 */
using UnityEngine;


public class MuteWhenOutOfScreen : MonoBehaviour
{
    public bool maxVolumeWhenCentered;

    private AudioSource source;

    private float maxVolume;

    private void Start()
    {
        this.source = this.GetComponent<AudioSource>();
        if (this.source == null)
        {
            Debug.LogError("MuteWhenOutOfScreen: no AudioSource attached to the component " + this.gameObject.name);
            return;
        }

        // Must be read before the first Update rewrites the volume, or the ceiling would be lost.
        maxVolume = this.source.volume;
        Debug.Log("MuteWhenOutOfScreen: " + this.gameObject.name + " max volume is " + maxVolume);
    }

    // Update is called once per frame
    void Update()
    {
        // Start found no AudioSource, so there is nothing to drive.
        if (this.source == null)
        {
            return;
        }

        if (!Singleton<PlayerStatsManager>.Instance.IsSoundEnabled())
        {
            this.source.volume = 0f;
            return;
        }

        Vector3[] corners = new Vector3[4];
        this.GetComponent<RectTransform>().GetWorldCorners(corners);
        float ymax = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
        float ymin = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
        float height = ymax - ymin;

        // We are in the middle of the image
        if (maxVolumeWhenCentered)
        {
            // Example: Screen.height 1000 gives screenCenter 500 and offset 400; an element
            // centred at 700 has delta 200, so volume is 0.5 of max, reaching zero at 400 pixels
            // from centre.
            float center = (float)ymin + (float) height / 2;
            float screenCenter = Screen.height / 2.0f;
            float delta = Mathf.Abs(screenCenter - center);
            float offset = Screen.height / 2.5f;

            if (delta > offset)
            {
                this.source.volume = 0f;
                return;
            }

            float offSetPercent = (offset - delta) / offset;

            this.source.volume = this.maxVolume * offSetPercent;
        } else
        // ymin: 0 is at the botton of the screen
        {
            if (ymin < -height)
            {
                this.source.volume = 0f;
                return;
            }

            if (ymin > height)
            {
                this.source.volume = this.maxVolume;
                return;
            }

            // Ramps linearly across ymin from -height to +height; with height 200, ymin -100 gives
            // 100/400 = 0.25 of max, and the ends meet the two early returns without a jump.
            float offSet = (ymin + height) / (float)(2 * height);

            this.source.volume = offSet * this.maxVolume;
        }
    }
}
