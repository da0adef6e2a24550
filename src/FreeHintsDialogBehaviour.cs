/*
 * Asks whether the player wants a free reward for watching an ad. The controller sets the map
 * controller and the reward type, which picks the localized title and message. Yes removes the
 * dialog and then starts the rewarded ad through the map controller; No only removes it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class FreeHintsDialogBehaviour : MonoBehaviour {

    private MapController mapController;

    private MapController.RewardType rewardType;

    public Text message;
    
    public Text title;
    
    public void SetMapController(MapController mapController) {
        this.mapController = mapController;
    }
    
    public void SetRewardType(MapController.RewardType rewardType) 
	{
        this.rewardType = rewardType;
        // Reward types other than HINTS and SCROLLS leave the title and message as they are in the
        // prefab.
        switch(rewardType) 
		{
            case MapController.RewardType.HINTS:
				message.text = LanguageManager.Instance.GetTextValue ("free.hints.message");
				title.text = LanguageManager.Instance.GetTextValue ("free.hints.title");
                break;
            case MapController.RewardType.SCROLLS:
				message.text = LanguageManager.Instance.GetTextValue ("free.scrolls.message");
				title.text = LanguageManager.Instance.GetTextValue ("free.scrolls.title");
				break;
        }
    }

    public void OnYesClicked() {
        RemoveDialog();
        mapController.ShowRewardedAd();
    }

    public void OnNoClicked() {
        RemoveDialog();
    }

    private void RemoveDialog() {
        this.transform.parent = null;
        Destroy(this.gameObject);
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
