/*
 * Shows a short "objective completed" overlay on the canvas. It plays the overlay's sound only
 * when sound is enabled, then removes the overlay after a fixed delay. During removal it tells the
 * game controller that the overlay has been hidden. The controller passed to the latest show call
 * is the one notified.
 */
using UnityEngine;
using System.Collections;

public class ObjectiveController : MonoBehaviour {

    public RectTransform canvas;
    public GameObject objectiveCompletedPrefab;
    GameObject objectiveCompletedOverlay;
    GameController gameController;
    // Use this for initialization
    void Start()
    {

    }

    public void ShowObjectiveCompletedEffect(GameController controller)
    {
        gameController = controller;
        objectiveCompletedOverlay = Instantiate(objectiveCompletedPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        // The scaler needs the Canvas before the overlay is activated and parented.
        DialogExpandScaler scaler = objectiveCompletedOverlay.GetComponent<DialogExpandScaler>();
        scaler.canvas = canvas.GetComponent<Canvas>();
        
        objectiveCompletedOverlay.SetActive(true);
        objectiveCompletedOverlay.transform.SetParent(canvas);
        objectiveCompletedOverlay.transform.localPosition = new Vector3(0, 0, 0);
        objectiveCompletedOverlay.transform.localScale = new Vector3(1, 1, 1);
        
        AudioSource unlockCrystal = (AudioSource)objectiveCompletedOverlay.GetComponent<AudioSource>();
        // Volume is set once here, so a sound setting changed while the overlay is up does not
        // affect it.
        unlockCrystal.volume = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled() ? 1f : 0f;
        
        StartCoroutine(Remove());
    }
    /// <summary>
    /// Each call removes the overlay shown with it, even when a second one was shown meanwhile.
    /// </summary>
    public IEnumerator Remove()
    {
        GameObject overlay = objectiveCompletedOverlay;
        // 2.05 seconds is how long the overlay stays before the callback and destruction.
        yield return new WaitForSeconds(2.05f);
        // Uses the controller field as it stands when the wait ends, i.e. from the most recent
        // show call.
        gameController.OnObjectiveCompletedOverlayHidden();
        overlay.transform.SetParent(null);
        Destroy(overlay);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
