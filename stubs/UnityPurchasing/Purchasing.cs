// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store's billing service. Initialize hands
// the listener a controller holding the configured products with the store's prices: the store's
// product list, Products.json beside this file, names the products it sells and the price of each
// in US dollars; a product not in it is unavailable. The store
// answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined); only code among the tests may
// set StandInStore.AnswerPaid, and then a purchase reaches ProcessPurchase. Paid non-consumables are
// owned, and the Apple extension's RestoreTransactions hands them to ProcessPurchase again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public sealed class ProductMetadata
    {
        public string localizedTitle;
        public string localizedDescription;
        public decimal localizedPrice;
        public string localizedPriceString;
        public string isoCurrencyCode;
    }

    public sealed class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public bool hasReceipt;
    }

    public sealed class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products);
            if (builder.Products.Count == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store: its price list, its owned products and the answer it gives to a purchase
    /// </summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>The price the store lists per product id: its product list</summary>
        private static readonly Dictionary<string, decimal> s_prices = ReadPrices();

        /// <summary>Only code among the tests sets this: the store then answers purchases paid</summary>
        public static bool AnswerPaid;

        private readonly IStoreListener m_listener;

        internal StandInStore(IStoreListener _listener, IEnumerable<ProductDefinition> _definitions)
        {
            m_listener = _listener;
            products = new ProductCollection { all = _definitions.Select(NewProduct).ToArray() };
        }

        public ProductCollection products { get; private set; }

        private static Dictionary<string, decimal> ReadPrices()
        {
            using (var list = typeof(StandInStore).Assembly.GetManifestResourceStream("Products.json"))
                return System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, decimal>>(list);
        }

        private static Product NewProduct(ProductDefinition _definition)
        {
            decimal price;
            bool listed = s_prices.TryGetValue(_definition.id, out price);
            return new Product
            {
                definition = _definition,
                availableToPurchase = listed,
                metadata = new ProductMetadata
                {
                    localizedTitle = _definition.id,
                    localizedDescription = _definition.id,
                    localizedPrice = price,
                    localizedPriceString = listed ? "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "",
                    isoCurrencyCode = "USD"
                }
            };
        }

        public void InitiatePurchase(Product product)
        {
            if (!AnswerPaid)
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.hasReceipt = product.definition.type != ProductType.Consumable;
            m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var product in products.all.Where(p => p.hasReceipt))
                m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            callback(true);
        }
    }
}
