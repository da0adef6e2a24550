/*
 * Scroll store dialog. It buys scroll packs through Purchaser or hands off to MapController's
 * rewarded-ad offer, closing itself after each choice. Both references are set by
 * ScrollsStoreDialogController after instantiation.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ScrollsStoreDialogBehaviour : MonoBehaviour {

    private MapController mapController;
    private Purchaser purchaser;
    public CanvasGroup freeScrollsPackGroup;
    public Button freeScrollsButton;

    // Use this for initialization
    void Start () {
        // mapController is already set here, because Start runs before the object's first frame,
        // not during Instantiate.
        bool enable = mapController.IsRewardedAdReady();
        EnableFreeHints(enable);
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// A disabled free pack is dimmed to 40% alpha and made non-clickable.
    /// </summary>
    public void EnableFreeHints(bool enable)
    {
        if (enable)
        {
            freeScrollsPackGroup.alpha = 1f;
            freeScrollsButton.interactable = true;
        }
        else
        {
            freeScrollsPackGroup.alpha = 0.4f;
            freeScrollsButton.interactable = false;
        }
    }

    public void OnCloseClicked()
    {
        RemoveDialog();
    }

    private void RemoveDialog()
    {
        transform.parent = null;
        Destroy(gameObject);
    }

    public void SetMapController(MapController mapController)
    {
        this.mapController = mapController;
    }

    public void SetPurchaser(Purchaser purchaser)
    {
        this.purchaser = purchaser;
    }

    /// <summary>
    /// The dialog closes before the free offer opens, so the two never overlap.
    /// </summary>
    public void OnAddScrollsPackFree()
    {
        RemoveDialog();
        mapController.ShowFreeHintsOffer(MapController.RewardType.SCROLLS);
    }

    /// <summary>
    /// Each pack button starts a purchase and closes without waiting for its result.
    /// </summary>
    public void OnAddScrollsPack1()
    {
        purchaser.BuyScrolls1();
        RemoveDialog();
    }

    public void OnAddScrollsPack2()
    {
        purchaser.BuyScrolls2();
        RemoveDialog();
    }

    public void OnAddScrollsPack3()
    {
        purchaser.BuyScrolls3();
        RemoveDialog();
    }
}
