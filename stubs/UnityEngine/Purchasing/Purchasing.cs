// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: Initialize hands the listener
// a controller holding the configured products; every purchase answers unpaid (OnPurchaseFailed),
// and only a test's own call to UnityPurchasing.PayForTest makes the listener's ProcessPurchase get
// the product. Apple's RestoreTransactions answers with nothing restored.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        public IEnumerator GetEnumerator() => byStore.GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        /// <summary>
        /// storeSpecificId takes the GooglePlay id, or the product id when none is listed, on every
        /// platform; Unity uses the id listed for the store in use.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            storeIDs.byStore.TryGetValue(GooglePlay.Name, out string storeId);
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeId ?? id, type = type },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener hears OnInitialized before Initialize returns, whereas Unity IAP
            // initializes asynchronously and calls the listener later.
            store = new Store { listener = listener };
            store.products.all.AddRange(builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the store takes the payment for the product and hands it to the
        /// listener, as a paid purchase would.</summary>
        public static PurchaseProcessingResult PayForTest(string productId)
        {
            Product p = store.products.WithID(productId);
            p.receipt = "{\"Store\":\"GooglePlay\",\"Payload\":\"" + p.definition.storeSpecificId + "\"}";
            return store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Billing: purchase of " + product.definition.storeSpecificId + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Billing: nothing to restore");
                callback(true);
            }
        }
    }
}

// Unity IAP's receipt validation namespace; the scripts import it but call nothing in it, and a
// namespace is seen from another assembly only when it holds a type.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }
}
