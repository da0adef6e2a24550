/*
 * Registers six consumable packs with Unity IAP when the component starts, and answers the store
 * through IStoreListener. The six Buy methods all go through BuyProduct, which starts a purchase
 * only once OnInitialized has stored the store controller. Approved purchases come back to
 * ProcessPurchase, which maps the product id to a glow or scroll count for PlayerStatsManager and
 * then notifies mapController.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys the glow and scroll packs of the stores as consumables. A pack is added only when the
/// store approves the purchase; a failed purchase adds nothing.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These ids are used both to register the products and as case labels in ProcessPurchase, so
    /// renaming a pack here keeps both places matched.
    /// </summary>
    public const string PRODUCT_HINTS_1 = "hints_pack_1";
    public const string PRODUCT_HINTS_2 = "hints_pack_2";
    public const string PRODUCT_HINTS_3 = "hints_pack_3";
    public const string PRODUCT_SCROLLS_1 = "scrolls_pack_1";
    public const string PRODUCT_SCROLLS_2 = "scrolls_pack_2";
    public const string PRODUCT_SCROLLS_3 = "scrolls_pack_3";

    public MapController mapController;

    /// <summary>
    /// Stays null until OnInitialized runs, and stays null for good if initialization fails, so
    /// every later buy is refused with a warning.
    /// </summary>
    private IStoreController storeController;

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_HINTS_1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_HINTS_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_HINTS_3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_SCROLLS_1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_SCROLLS_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_SCROLLS_3, ProductType.Consumable);
        // Initialization is asynchronous: the outcome arrives later through OnInitialized or
        // OnInitializeFailed, and a tap before then is dropped.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyHints1()
    {
        BuyProduct(PRODUCT_HINTS_1);
    }

    public void BuyHints2()
    {
        BuyProduct(PRODUCT_HINTS_2);
    }

    public void BuyHints3()
    {
        BuyProduct(PRODUCT_HINTS_3);
    }

    public void BuyScrolls1()
    {
        BuyProduct(PRODUCT_SCROLLS_1);
    }

    public void BuyScrolls2()
    {
        BuyProduct(PRODUCT_SCROLLS_2);
    }

    public void BuyScrolls3()
    {
        BuyProduct(PRODUCT_SCROLLS_3);
    }

    /// <summary>
    /// The id must be one of the six added in Start.
    /// </summary>
    private void BuyProduct(string productId)
    {
        if (storeController == null)
        {
            Debug.LogWarning("Purchaser: store not initialized, can't buy " + productId);
            return;
        }
        Debug.Log("Purchaser: buying " + productId);
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchaser: store initialized");
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Purchaser: store initialization failed, " + error);
    }

    /// <summary>
    /// Called by the store only for an approved purchase.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        Debug.Log("Purchaser: purchase approved, " + productId);
        switch (productId)
        {
            case PRODUCT_HINTS_1:
                Singleton<PlayerStatsManager>.Instance.AddGlowsCount(PlayerStatsManager.STORE_HINTS_COUNT_1);
                break;
            case PRODUCT_HINTS_2:
                Singleton<PlayerStatsManager>.Instance.AddGlowsCount(PlayerStatsManager.STORE_HINTS_COUNT_2);
                break;
            case PRODUCT_HINTS_3:
                Singleton<PlayerStatsManager>.Instance.AddGlowsCount(PlayerStatsManager.STORE_HINTS_COUNT_3);
                break;
            case PRODUCT_SCROLLS_1:
                Singleton<PlayerStatsManager>.Instance.AddScrollsCount(PlayerStatsManager.STORE_SCROLLS_COUNT_1);
                break;
            case PRODUCT_SCROLLS_2:
                Singleton<PlayerStatsManager>.Instance.AddScrollsCount(PlayerStatsManager.STORE_SCROLLS_COUNT_2);
                break;
            case PRODUCT_SCROLLS_3:
                Singleton<PlayerStatsManager>.Instance.AddScrollsCount(PlayerStatsManager.STORE_SCROLLS_COUNT_3);
                break;
            // An unknown id still returns Complete, so the store will not deliver it again.
            // Nothing is added, and the map controller is not notified.
            default:
                Debug.LogWarning("Purchaser: unknown product " + productId);
                return PurchaseProcessingResult.Complete;
        }
        // Runs only after the count has been added, so any totals it reads already include the
        // pack.
        mapController.OnPurchaseCompleted();
        // Complete tells Unity IAP that the purchase is finished, so this consumable is not sent
        // to ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// No counts change here and the map controller is not notified; only the reason is logged.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchaser: purchase of " + product.definition.id + " failed, " + failureReason);
    }
}
