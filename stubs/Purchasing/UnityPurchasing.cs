// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing, ConfigurationBuilder,
// StandardPurchasingModule, ProductCollection and a fake store. Initialize succeeds at once.
// Every purchase is declined (PaymentDeclined) unless a test sets UnityPurchasing.ApprovePurchases,
// in which case the listener's ProcessPurchase is called.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all = new List<Product>();

        internal void Add(Product product) { all.Add(product); }

        public Product WithID(string id)
        {
            foreach (Product p in all)
                if (p.definition.id == id) return p;
            return null;
        }
    }

    public static class UnityPurchasing
    {
        // Test hook: approve purchases instead of declining them (default false; set only by tests).
        public static bool ApprovePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new FakeStore(listener);
            // Every configured product is marked available to purchase, with no store query behind
            // it.
            foreach (ProductDefinition d in builder.definitions)
                store.products.Add(new Product(d, true));
            listener.OnInitialized(store, store);
        }

        internal static void Reset() { ApprovePurchases = false; }

        private class FakeStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection = new ProductCollection();

            public FakeStore(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(string productId)
            {
                Product product = collection.WithID(productId);
                if (product == null)
                {
                    Debug.Log("UnityPurchasing: unknown product " + productId);
                    product = new Product(new ProductDefinition(productId, ProductType.Consumable), false);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Purchase(product);
            }

            private void Purchase(Product product)
            {
                Debug.Log("UnityPurchasing: purchase " + product.definition.id + (ApprovePurchases ? " approved" : " declined"));
                // Whatever ProcessPurchase returns is discarded, so a Pending answer leaves
                // nothing waiting for confirmation, unlike Unity IAP, which keeps a pending
                // purchase open until it is confirmed.
                if (ApprovePurchases)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
