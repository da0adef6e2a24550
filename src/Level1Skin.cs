/*
 * Hides the level 1 scroll decorations with an animated transition. Start gathers five decoration
 * objects and shows them with the rope glow off. SetSkinVisible(false) then fades each part out
 * after START_DELAY, while the rope glow fades in at once, holds, and fades out later. A change
 * happens only when the requested state differs from the current one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Level1Skin : LevelSkinBase
{

    public GameObject tesselLeftBottom;
    public GameObject middlePatches;
    public GameObject bottomPatches;

    public GameObject tesselRopes;
    public GameObject knotes;
    public GameObject ropesGlow;

    /// <summary>
    /// Starts false so the call in Start really activates the parts.
    /// </summary>
    private bool skinEnabled = false;
    private bool destEnabled = true;

    /// <summary>
    /// ropesGlow is not in this array because it gets its own fade in and out.
    /// </summary>
    private GameObject[] parts;

    public void SetSkinVisible(bool enabled)
    {
        if (skinEnabled != enabled)
        {
            skinEnabled = enabled;
            SetComponentsActive(enabled);
        }
    }

    // Use this for initialization
    void Start()
    {
        parts = new GameObject[] {
            tesselLeftBottom,
            middlePatches,
            bottomPatches,
            tesselRopes,
            knotes
        };

        SetSkinVisible(true);
    }

    IEnumerator FadeOut(GameObject obj)
    {
        yield return new WaitForSeconds(START_DELAY);
        CanvasGroup canvas = obj.GetComponent<CanvasGroup>();
        // Without a CanvasGroup there is nothing to fade, so the object is just hidden.
        if (canvas == null)
        {
            Debug.LogError("Scroll Skin Level 1: no canvas group in " + obj.name);
            obj.SetActive(false);
            yield break;
        }

        canvas.alpha = 1.0f;

        float elapsed = 0.0f;
        float start = Time.time;

        while (elapsed < DURATION)
        {
            elapsed = Time.time - start;
            // The fraction can pass 1 on the last frame, so alpha is set to exactly 0 after the
            // loop.
            float alpha = elapsed / DURATION;

            canvas.alpha = 1.0f - alpha;
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = 0;

        // Each part, and the rope glow after its flash, is deactivated when its own fade ends.
        obj.SetActive(false);
    }

    IEnumerator FadeInOut(GameObject obj)
    {
        
        CanvasGroup canvas = obj.GetComponent<CanvasGroup>();
        if (canvas == null)
        {
            Debug.LogError("Scroll Skin Level 1: no canvas group in " + obj.name);
            obj.SetActive(false);
            yield break;
        }

        canvas.alpha = 0.0f;

        ropesGlow.SetActive(true);

        float elapsed = 0.0f;
        float start = Time.time;

        while (elapsed < DURATION)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / DURATION;

            canvas.alpha = alpha;
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = 1;

        // The glow is full at 0.6 s and held until 1.0 s; FadeOut then adds its own 1.0 s delay
        // and 0.6 s fade, ending about 2.6 s after the start, later than the parts.
        yield return new WaitForSeconds(START_DELAY - DURATION);

        yield return FadeOut(obj);
    }

    private void SetComponentsActive(bool active)
    {
        Debug.Log("Scroll Skin Level 1: SetComponentsActive = " + active);
        if (active)
        {
            foreach (GameObject obj in parts)
            {
                obj.SetActive(true);
            }
            ropesGlow.SetActive(false);
        }
        else
        {
            foreach (GameObject obj in parts)
            {
                // Each part gets its own coroutine, so all parts fade together.
                StartCoroutine(FadeOut(obj));
            }

            StartCoroutine(FadeInOut(ropesGlow));
        }
    }
}
