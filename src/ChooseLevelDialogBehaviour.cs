/*
 * Drives one level-choice popup: a controller fills in its title, task and star count, Start fades
 * it in over 0.2 s, and either button fades it out and destroys it. The hiding flag blocks a
 * second close. The fade-out tells the controller the dialog is gone before the Start button
 * passes the level number on to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;

public class ChooseLevelDialogBehaviour : MonoBehaviour 
{
	private const float DIALOG_HIDE_FADE_TIME = 0.2f;
	private const float DIALOG_SHOW_FADE_TIME = 0.2f;

    private ChooseLevelDialogController dialogController;
    private int levelNumber;
    
    public Text levelTitle;
    public Text levelTask;
    
    public Image star1;
    public Image star2;
    public Image star3;
    
    /// <summary>
    /// Set once the fade-out begins and never cleared, because the object is destroyed when the
    /// fade ends.
    /// </summary>
    private bool hiding;

    public void SetChooseLevelDialogController(ChooseLevelDialogController dialogController) 
	{
        this.dialogController = dialogController;
    }
    
    public void SetLevelTask(string task) 
	{
        levelTask.text = task;
    }
        
    public void SetLevelNumber(int levelNumber) 
	{
        this.levelNumber = levelNumber;
		// The localized header is a format string whose {0} takes the level number, so level 7
		// with a header of "Level {0}" shows "Level 7".
		string levelHeader = LanguageManager.Instance.GetTextValue ("choose_level.header");
		levelTitle.text = string.Format(levelHeader, levelNumber);
    }
    
    public void SetStars(int stars) 
	{
        // Counts 1 to 3 show that many stars, starting from the first; any other count, such as 0
        // or a negative value, hides all three.
        switch (stars) {
            case 1:
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
                break;
            case 2:
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);
                break;
            case 3:
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                break;
            default:
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
                break;
        }
    }    

    // Use this for initialization
    void Start() 
	{
		var audio = this.GetComponent<AudioSource>();
		audio.enabled = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled();

        // StartCoroutine runs the fade up to its first yield at once, and elapsed is still 0 then,
        // so the alpha set below matches the fade's starting value.
        StartCoroutine("ShowDialogWithAlpha");
        CanvasGroup group = this.GetComponent<CanvasGroup>();
        group.alpha = 0;
    }

    // Update is called once per frame
    void Update() 
	{
    }

    public void OnStartClicked() 
	{
		MusicPlayer.Instance.PlayButtonClick();
		
        // The hiding flag stops a second fade-out and a second level start if the dialog is
        // tapped twice.
        if (!hiding) {
        // The hide coroutine runs its first step at once, so the controller receives
        // OnDialogClosed before the OnStartClicked call below.
        StartCoroutine("HideDialogWithAlpha");
        dialogController.OnStartClicked(levelNumber);
        }
    }

    public void OnCloseClicked() 
	{
		MusicPlayer.Instance.PlayButtonClick();
		
        if (!hiding) {
        StartCoroutine("HideDialogWithAlpha");
        }
    }
    
    private void RemoveDialog() 
	{
        // Detaching first takes the dialog off the canvas immediately, since Destroy only takes
        // effect at the end of the frame.
        this.transform.parent = null;
        Destroy(this.gameObject);
    }
    
    IEnumerator ShowDialogWithAlpha() 
	{
        float elapsed = 0;
        float start = Time.time;
        CanvasGroup group = this.GetComponent<CanvasGroup>();
        while (elapsed < DIALOG_SHOW_FADE_TIME) 
		{
            elapsed = Time.time - start;
            // Alpha follows elapsed time rather than the frame count: 0.1 s into the fade gives
            // 0.5.
            group.alpha = elapsed / DIALOG_SHOW_FADE_TIME;
            yield return new WaitForEndOfFrame();
        }
        // The last loop pass can leave alpha above 1, so the end value is set exactly.
        group.alpha = 1;     
    }
    
    IEnumerator HideDialogWithAlpha() 
	{
        hiding = true;
        // Clearing the controller's reference here means the back key no longer reaches this
        // dialog while it fades.
        dialogController.OnDialogClosed();
        
        float elapsed = 0;
        float start = Time.time;
        CanvasGroup group = this.GetComponent<CanvasGroup>();
        while (elapsed < DIALOG_HIDE_FADE_TIME) 
		{
            elapsed = Time.time - start;
            group.alpha = 1 - elapsed / DIALOG_HIDE_FADE_TIME;
            yield return new WaitForEndOfFrame();
        }
        group.alpha = 0;     
        RemoveDialog();
    }
}
