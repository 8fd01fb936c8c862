// Stand-in for Unity IAP (UnityEngine.Purchasing): an in-process store where every purchase fails as unpaid
// unless the host marks it paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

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

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, unlike Unity IAP, which uses them to choose the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    // No store prices here: the price strings are empty.
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; }

        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        static readonly List<string> paid = new List<string>();

        static UnityPurchasing()
        {
            Engine.Resetting += paid.Clear;
        }

        // HOST ONLY (not Unity IAP API; for tests): the next purchase of productId is paid.
        // Each call pays for one purchase; without it every purchase fails with PaymentDeclined.
        public static void MarkNextPurchasePaid(string productId)
        {
            paid.Add(productId);
        }

        // The store knows exactly the products the builder asked for; OnInitialized comes on the next frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every product is marked available, unlike Unity IAP, which takes availability from
            // the store's answer.
            var products = builder.products.ConvertAll(d => new Product(d, true));
            Engine.NextFrame(() =>
            {
                if (products.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                {
                    var store = new Store(listener, new ProductCollection(products));
                    listener.OnInitialized(store, store);
                }
            });
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            // Decided at the call, answered on the next frame.
            public void InitiatePurchase(Product product)
            {
                if (!product.availableToPurchase)
                    Engine.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                else if (paid.Remove(product.definition.id))
                    Engine.NextFrame(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
                else
                    Engine.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
