/*
 * Switches the level 3 scroll look. Start forces the plain state: only the level 1 parchment
 * shows, and the cracks and level 3 parchment are off. Enabling shows the level 3 parchment at
 * once, then after the base delay fades the cracks in and the level 1 parchment out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level3Skin : LevelSkinBase
{
 
    public GameObject topCracks;
    public GameObject parchmentLevel1;
    public GameObject parchmentLevel3;
    public GameObject bottomCracks;

    /// <summary>
    /// Starts true so the SetSkinVisible(false) call in Start is not skipped by the equality check.
    /// </summary>
    private bool skinEnabled = true;

    // Use this for initialization
    void Start()
    {
        SetSkinVisible(false);
    }

    public void SetSkinVisible(bool enabled)
    {
        if (skinEnabled == enabled) return;
        skinEnabled = enabled;

        if (enabled)
        {
            StartCoroutine(Fade(topCracks, false));
            // Activated right away so the level 3 parchment is already shown as the level 1 one
            // fades away.
            parchmentLevel3.SetActive(true);
            StartCoroutine(Fade(parchmentLevel1, true));
            StartCoroutine(Fade(bottomCracks, false));
        } else
        {
            topCracks.SetActive(false);
            parchmentLevel1.SetActive(true);
            parchmentLevel3.SetActive(false);
            bottomCracks.SetActive(false);
        }
    }
}
