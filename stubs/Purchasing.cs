// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt: written
// from the game's calls only. It reads the game's product catalog and answers as a store would, a
// frame later, but always unpaid: no product has a receipt and every purchase fails. Only a test's
// own call can give a receipt or complete a purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    /// <summary>The stand-in store never fails to start, so it names no reason.</summary>
    public enum InitializationFailureReason
    {
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> allStoreIDs = new List<StoreID>();
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

        /// <summary>The catalog that ships with the game, Resources/IAPProductCatalog.json.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json"));
            var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
            return JsonSerializer.Deserialize<ProductCatalog>(json, options);
        }
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, string store) => byStore[store] = id;
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
        public IDs storeIDs;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            products.Add(new ProductDefinition { id = id, type = type, storeIDs = storeIDs ?? new IDs() });
            return this;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;

        /// <summary>Never set by the stand-in store: only a test's own call may set it.</summary>
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        public Product[] all;
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        /// <summary>One product for each the builder holds; the listener hears on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product { definition = d }).ToArray());
            Engine.AtNextFrame(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, Product[] products)
            {
                this.listener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; }

            /// <summary>Unpaid: the purchase fails.</summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
                listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
