/*
 * Sets up a button whose behaviour depends on the platform. On Android or iPhone it starts
 * non-interactive, and the settings handler toggles the FPS counter. On other platforms the info
 * handler fills level stars, learned spells and scrolls with test values, and the settings handler
 * erases all saved preferences.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class MenuButtonsBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var infoButton = GetComponent<Button>();
		if (IsMobileBuild()) {
			infoButton.interactable = false;
		} else {
			infoButton.interactable = true;
		}
	}

	bool IsMobileBuild() {
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	// Update is called once per frame
	void Update () {
		
	}
		
	public void OnInfoButtonClicked() {
		// Only off mobile: levels 1 through 26 each get a star count drawn from the range noted
		// below.
		if (!IsMobileBuild()) {
			// unlock all levels for testing purposes
			for (int i = 1; i < 27; i++) {
				var randomStar = Random.Range(1, 4);
				// random number: 1, 2 or 3
				Singleton<LevelManager>.Instance.SetLevelStars(i, randomStar);
			}
			// mocking spells purchase
			Singleton<PlayerStatsManager>.Instance.SetSpellsLearnedCount(3);

			Singleton<PlayerStatsManager>.Instance.SetScrollsCount(12);
		}		
	}
		
	public void OnSettingsButtonClicked() {
		if (IsMobileBuild()) {
			bool nowShowingFPS = Singleton<FPSManager>.Instance.showFPS;
			nowShowingFPS = !nowShowingFPS;
			Debug.Log("now showing fps triggered to: " + nowShowingFPS);
			Singleton<FPSManager>.Instance.showFPS = nowShowingFPS;
		} else {
			PlayerPrefs.DeleteAll();
		}	
	}
}
