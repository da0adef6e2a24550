/*
 * Start shows only the level 3 parchment; enabling activates the level 4 parchment at once while
 * the level 3 one fades out after the shared delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level4Skin : LevelSkinBase
{

    public GameObject parchmentLevel3;
    public GameObject parchmentLevel4;

    /// <summary>
    /// Starts true so the hide call in Start is applied.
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
            parchmentLevel4.SetActive(true);
            StartCoroutine(Fade(parchmentLevel3, true));
        }
        else
        {
            parchmentLevel3.SetActive(true);
            parchmentLevel4.SetActive(false);
        }
    }
}
