/*
 * Base for the level skins, giving a shared fade coroutine and its timing: wait START_DELAY
 * seconds, then ramp a CanvasGroup's alpha over DURATION seconds, leaving the object active only
 * if it faded in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelSkinBase : MonoBehaviour
{

    public const float START_DELAY = 1.0f;
    public const float DURATION = 0.6f;

    /// <summary>
    /// With fadeOut true the alpha goes from 1 to 0 and the object is deactivated; with false it
    /// goes from 0 to 1 and the object stays active. Without a CanvasGroup the object jumps
    /// straight to its end state.
    /// </summary>
    protected IEnumerator Fade(GameObject obj, bool fadeOut)
    {
        yield return new WaitForSeconds(START_DELAY);
        CanvasGroup canvas = obj.GetComponent<CanvasGroup>();
        if (canvas == null)
        {
            Debug.LogError("Scroll Skin: no canvas group in " + obj.name);
            obj.SetActive(!fadeOut);
            yield break;
        }

        // Activated first so an object that fades in is visible during its ramp.
        obj.SetActive(true);
        canvas.alpha = fadeOut ? 1.0f : 0.0f;

        float elapsed = 0.0f;
        float start = Time.time;

        while (elapsed < DURATION)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / DURATION;

            canvas.alpha = fadeOut ? 1.0f - alpha : alpha;
            yield return new WaitForEndOfFrame();
        }

        // Elapsed time may overshoot DURATION, so the final alpha is set exactly.
        canvas.alpha = fadeOut ? 0 : 1.0f;
        obj.SetActive(!fadeOut);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
