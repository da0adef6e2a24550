/*
 * Shows the hint store: one free pack, offered through the map controller's free-hints dialog, and
 * three paid packs bought through the purchaser. The controller sets the map controller and
 * purchaser right after creating the store, before Start runs. Start relies on this to check for a
 * ready rewarded ad. Every choice closes the store.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class HintsStoreDialogBehaviour : MonoBehaviour {

    private MapController mapController;
    
	private Purchaser purchaser;
	
    public CanvasGroup freeHintsPackGroup;
    public Button freeHintsButton;
    
    void Start() {
        bool rewardedAdReady = mapController.IsRewardedAdReady();
        EnableFreeHints(rewardedAdReady);
    }

    // Update is called once per frame
    void Update() {

    }

    public void EnableFreeHints(bool enable) {
        // With no rewarded ad ready, the free pack is dimmed to 40% opacity and its button cannot
        // be pressed.
        freeHintsPackGroup.alpha = enable ? 1f : 0.4f;
        freeHintsButton.interactable = enable;
    }

    public void OnCloseClicked() {
        RemoveDialog();
    }

    private void RemoveDialog() {
        this.transform.parent = null;
        Destroy(this.gameObject);
    }

    public void SetMapController(MapController mapController) {
        this.mapController = mapController;
    }
    
    public void SetPurchaser(Purchaser purchaser) 
	{
        this.purchaser = purchaser;
    }

    public void OnAddHintsPackFree() {
        RemoveDialog();
        mapController.ShowFreeHintsOffer(MapController.RewardType.HINTS);
    }
    
    public void OnAddHintsPack1() {
        purchaser.BuyHints1();
        RemoveDialog();
    }

    public void OnAddHintsPack2() {
        purchaser.BuyHints2();
        RemoveDialog();
    }
    
    public void OnAddHintsPack3() {
        purchaser.BuyHints3();
        RemoveDialog();
    }
}
