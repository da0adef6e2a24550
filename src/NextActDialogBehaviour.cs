/*
 * Drives a message overlay that tells the player why the next act is locked, filling its text from
 * localized format strings. Once started it removes itself after seven seconds, or sooner when
 * GoNextAct is called. Both paths share one fade-out that runs once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class NextActDialogBehaviour : MonoBehaviour {

    bool removed = false;
    public Text message;
    MapController mapController;

    public void SetNeedToSolve(int lastLevel) {
        string text = LanguageManager.Instance.GetTextValue("map.need_to_solve");
        // The localized format takes the level number as its first placeholder.
        string formattedText = string.Format(text, lastLevel);
        message.text = formattedText;
    }

    public void SetStarsRequired(int starsRequired) {
        string text = LanguageManager.Instance.GetTextValue("map.need_more_stars");
        int totalStars = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        // Placeholder order is current total stars first, then the number required.
        string formattedText = string.Format(text, totalStars, starsRequired);
        message.text = formattedText;
    }

    public void SetMapController(MapController controller) {
        mapController = controller;
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(ScheduledRemove());
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void GoNextAct() {
        StartCoroutine(AnimatedRemove());
    }

    /// <summary>
    /// Nested coroutine waits for the fade; if GoNextAct already faded, the removed flag makes this
    /// a no-op.
    /// </summary>
    IEnumerator ScheduledRemove() {
        yield return new WaitForSeconds(7.0f);
        yield return AnimatedRemove();
    }

    IEnumerator AnimatedRemove() {
        // Guards against a second fade when both the timer and GoNextAct fire.
        if (removed) {
            yield break;
        }

        removed = true;
        CanvasGroup group = GetComponent<CanvasGroup>();

        float duration = 1.5f;
        float start = Time.time;

        while(Time.time - start < duration) {
            yield return new WaitForEndOfFrame();

            // Linear fade from 1 to 0 over 1.5 seconds; at 0.75 seconds alpha is 0.5.
            float value = 1.0f - (Time.time - start) / duration;
            group.alpha = value;
        }

        // The loop can exit with a small positive alpha, so zero is forced before destruction.
        group.alpha = 0.0f;

        transform.parent = null;
        Destroy(gameObject);
    }

}
