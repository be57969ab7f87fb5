/* Stand-in for Unity IAP, the store (namespace UnityEngine.Purchasing, used by src/Purchaser.cs):
 * initializes at once with the builder's products; a purchase never takes payment and answers, a
 * second later, OnPurchaseFailed with PaymentDeclined; restoring finds nothing. Product,
 * ProductDefinition and PurchaseEventArgs are constructible and the controller and extension
 * provider are interfaces, so that tests alone can hand the game a paying store of their own. */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only NonConsumable exists here, while Unity IAP's ProductType also has Consumable and
    /// Subscription.
    /// </summary>
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    // No member: this store always initializes.
    public enum InitializationFailureReason
    {
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }

        public Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        public ProductCollection(IEnumerable<Product> products)
        {
            all = new List<Product>(products);
        }

        // The product with that general id, or null.
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // Store-specific ids of one product, by store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string storeSpecificId, string storeName)
        {
            byStore[storeName] = storeSpecificId;
        }

        internal string ForStore(string storeName, string fallback)
        {
            string id;
            return byStore.TryGetValue(storeName, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // The stores this device can reach: the one of its platform.
    public class StandardPurchasingModule
    {
        internal readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        internal string StoreName
        {
            get
            {
                RuntimePlatform platform = Application.platform;
                // Every platform except the iPhone and macOS players resolves GooglePlay ids here,
                // the editor included, while Unity IAP uses its fake store in the editor.
                if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXPlayer)
                {
                    return AppleAppStore.Name;
                }
                return GooglePlay.Name;
            }
        }
    }

    internal class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        internal string publicKey;

        public void SetPublicKey(string key)
        {
            publicKey = key;
            Debug.Log("Store: Google Play public key set (" + (key ?? "").Length + " characters)");
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandardPurchasingModule module;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public T Configure<T>()
        {
            if (module.googlePlay is T)
            {
                return (T)(object)module.googlePlay;
            }
            throw new ArgumentException("Store: no configuration of type " + typeof(T).Name);
        }

        // Keeps the product under the id of the device's store (the general id when none is given).
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs == null ? id : storeIDs.ForStore(module.StoreName, id);
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called before Initialize returns, with every added product marked
        /// available, while Unity IAP answers later, once the store has listed its products, and
        /// can call OnInitializeFailed instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product(definition, true));
            }
            Debug.Log("Store: " + builder.module.StoreName + " initialized with " + products.Count + " product(s)");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)),
                new ExtensionProvider(new AppleExtensions()));
        }
    }

    // The store's controller: it never takes payment.
    internal class StoreController : IStoreController
    {
        // The store answers a moment later, as a real one does.
        internal const float ANSWER_TIME = 1f;

        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            // A null or unavailable product fails at once, inside InitiatePurchase, with no wait.
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("Store: purchase failed, product unavailable");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            // ProcessPurchase is never called: every purchase ends in PaymentDeclined after
            // ANSWER_TIME of Time.time, which is scaled game time, so with Time.timeScale at 0 no
            // answer ever comes, while Unity IAP's answers do not depend on game time.
            Later.Call(ANSWER_TIME, () => {
                Debug.Log("Store: purchase of '" + product.definition.storeSpecificId + "' declined, no payment taken");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        readonly object[] extensions;

        public ExtensionProvider(params object[] extensions)
        {
            this.extensions = extensions;
        }

        public T GetExtension<T>()
        {
            foreach (object extension in extensions)
            {
                if (extension is T)
                {
                    return (T)extension;
                }
            }
            throw new ArgumentException("Store: no extension of type " + typeof(T).Name);
        }
    }

    // Nothing was ever bought, so restoring finds nothing.
    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports success after ANSWER_TIME without sending any ProcessPurchase, while Unity
            // IAP sends one for each restored purchase first.
            Later.Call(StoreController.ANSWER_TIME, () => {
                Debug.Log("Store: restore transactions finished, no purchases found");
                if (callback != null)
                {
                    callback(true);
                }
            });
        }
    }
}
