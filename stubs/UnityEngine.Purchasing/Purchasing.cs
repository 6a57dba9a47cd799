// Stand-in for the legacy in-app store API (namespaces UnityEngine.Purchasing, .Extension, .Security)
// that IAPManager calls. A plain stand-in, not the real SDK. It never takes payment: every purchase it
// starts ends in OnPurchaseFailed(PaymentDeclined), and it has no switch to make a purchase paid.
// Prices: metadata.localizedPriceString is the host's UnityPurchasing.hostPrices entry for the id, or "".
// storeSpecificId is the product id itself (the stand-in is no real store; IDs are accepted and kept aside).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

// Only imported by the game; declaring it is enough for the `using`.
namespace UnityEngine.Purchasing.Security { }

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> storeIds = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) storeIds.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return storeIds.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id, type);
            string price;
            metadata = new ProductMetadata { localizedPriceString = UnityPurchasing.hostPrices.TryGetValue(id, out price) ? price : "" };
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }

        public Product[] all { get { return list.ToArray(); } }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        private StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        private ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored; the real builder takes its store configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        /// <summary>
        /// storeIDs is ignored here, whereas the real builder maps each store name to its own
        /// product ID.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Host-only: the localized price string of each product id.
        public static Dictionary<string, string> hostPrices = new Dictionary<string, string>();

        /// <summary>
        /// Unlike the real Initialize, which reports only after contacting the store, this stub
        /// calls OnInitialized or OnInitializeFailed before returning.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            if (builder == null || builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new UnpaidStore(listener, new List<Product>(builder.products)), new StoreExtensions());
        }

        private sealed class UnpaidStore : IStoreController
        {
            private readonly IStoreListener listener;
            public UnpaidStore(IStoreListener listener, List<Product> list) { this.listener = listener; products = new ProductCollection(list); }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// ProcessPurchase is never called here, while the real store calls it once a payment
            /// succeeds. A product missing from this store's collection gets ProductUnavailable.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (product == null) throw new ArgumentNullException("product");
                bool known = products.WithID(product.definition.id) != null;
                listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product != null) InitiatePurchase(product);
                else listener.OnPurchaseFailed(new Product(productId, ProductType.Consumable), PurchaseFailureReason.ProductUnavailable);
            }
        }

        private sealed class StoreExtensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            // Nothing is ever restored.
            public void RestoreTransactions(Action<bool> callback)
            {
                // The callback gets false before returning, while the real call reports only after
                // the store answers.
                if (callback != null) callback(false);
            }
        }
    }
}
