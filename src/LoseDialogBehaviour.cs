/*
 * Fades a level-lost dialog in over 0.4 seconds when it starts. On the start click it notifies the
 * game controller, fades out over one second and then destroys itself. The hiding flag, set as the
 * fade-out begins, blocks repeated clicks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoseDialogBehaviour: MonoBehaviour
{

		private const string LEVEL_TITLE_FORMAT = "Level {0}";

		private const float DIALOG_HIDE_FADE_TIME = 1.0f;
		private const float DIALOG_SHOW_FADE_TIME = 0.4f;
	
		public Text	levelTitle;
		public Text levelTask;
		 
	
		private bool hiding = false;

		private GameController gameController = null;


		public void SetGameController (GameController gameController)
		{
				this.gameController = gameController;
		}

		public void	SetLevelNumber (int levelNumber)
		{
				levelTitle.text = string.Format (LEVEL_TITLE_FORMAT, levelNumber);
		}

		public void SetLevelTask (string task)
		{
				levelTask.text = task;
		}

		// Use this for initialization
		void Start ()
		{
				StartCoroutine ("ShowDialogWithAlpha");

				// The fade coroutine has already run up to its first yield here; this keeps the
				// first frame fully transparent.
				CanvasGroup cg = GetComponent<CanvasGroup> () as CanvasGroup;
				cg.alpha = 0;
		}

		// Update is called once per frame
		void Update ()
		{
		}
		
		/// <summary>
		/// The controller is notified at once, while the fade-out is still running; a click while
		/// the dialog hides does nothing. SetGameController must be called before this.
		/// </summary>
		public void OnStartClicked ()
		{	
				if (hiding) {
						return;
				}
				StartCoroutine ("HideDialogWithAlpha");
				
				gameController.OnLoseDialogClickContinue ();
		}

		private void RemoveDialog ()
		{
				// Detaching first removes the dialog from its parent at once, since Destroy only
				// takes effect at the end of the frame.
				transform.parent = null;
				Destroy (gameObject);
		}
		
		private IEnumerator ShowDialogWithAlpha ()
		{
				float elapsed = 0;
				float start = Time.time;
				CanvasGroup group = GetComponent<CanvasGroup> () as CanvasGroup;
				
				while (elapsed < DIALOG_SHOW_FADE_TIME) {
						elapsed = Time.time - start;
				
						// Linear ramp: 0.2 seconds in gives alpha 0.5. The last pass may overshoot
						// 1, so alpha is pinned to 1 after the loop.
						group.alpha = elapsed / DIALOG_SHOW_FADE_TIME;
				
						yield return new WaitForEndOfFrame (); 
				}
				
				group.alpha = 1;
		}
		
	 
		
		
		private IEnumerator HideDialogWithAlpha ()
		{
				hiding = true;
				
				
				float elapsed = 0;
				float start = Time.time;
				CanvasGroup group = GetComponent<CanvasGroup> () as CanvasGroup;
				
				while (elapsed < DIALOG_HIDE_FADE_TIME) {
						elapsed = Time.time - start;

						group.alpha = 1 - elapsed / DIALOG_HIDE_FADE_TIME;
						
						yield return new WaitForEndOfFrame (); 
				}

				group.alpha = 0;
				
				RemoveDialog ();
				
		}
}
