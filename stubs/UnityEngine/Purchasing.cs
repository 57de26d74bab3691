// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the configured products and takes no payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        // The store here has no price list, so no price is shown.
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string receipt) { this.definition = definition; this.receipt = receipt; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Every product is offered here; in Unity this comes from the store's own product list.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => all.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        internal static readonly HashSet<string> PaidForTest = new HashSet<string>();
        internal static readonly Dictionary<string, string> OwnedReceipts = new Dictionary<string, string>();

        public static StandardPurchasingModule Instance() => instance;

        // Test-only: the next purchase of this product is paid. Nothing else makes a purchase succeed.
        public static void MarkPaidForTest(string productId) => PaidForTest.Add(productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> Products = new Dictionary<string, ProductType>();

        /// <summary>
        /// The modules passed in are ignored; Unity builds the store from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products[id] = type;
            return this;
        }
    }

    // Named as a field type only; no subscription is ever bought here without a test's mark.
    public class SubscriptionManager
    {
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Runs synchronously: the listener is called before Initialize returns, while Unity IAP
        /// reports initialization later.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                Debug.Log("UnityPurchasing: no products configured");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.Products.Select(p => new Product(new ProductDefinition(p.Key, p.Value),
                StandardPurchasingModule.OwnedReceipts.TryGetValue(p.Key, out var receipt) ? receipt : null)).ToArray();
            var store = new Store(listener, new ProductCollection(products));
            Debug.Log("UnityPurchasing: initialized with " + string.Join(", ", builder.Products.Keys));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public ProductCollection products { get; }

            // No Apple store here: like the real stores elsewhere, the Apple extension is not there.
            public T GetExtension<T>() where T : IStoreExtension => default;

            /// <summary>
            /// The listener is called before this returns, while Unity's store answers later; the
            /// value ProcessPurchase returns is not read.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                string id = product.definition.id;
                if (!StandardPurchasingModule.PaidForTest.Remove(id))
                {
                    Debug.Log("UnityPurchasing: purchase of " + id + " not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
                if (product.definition.type != ProductType.Consumable)
                    StandardPurchasingModule.OwnedReceipts[id] = product.receipt;
                Debug.Log("UnityPurchasing: purchase of " + id + " paid (marked by the test)");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
