// Stand-in for Unity IAP's store API (UnityEngine.Purchasing: UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule, listener/controller interfaces, reasons): the store lists the products asked for at its catalogue's prices and answers unpaid, a frame later.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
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
        Unknown,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary>
        /// Test seam: false (the default) makes every purchase fail with PaymentDeclined, as an
        /// unpaid store does. Only a test may set it to true, so that purchases go through
        /// ProcessPurchase as paid.
        /// </summary>
        public static bool TestPays;

        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// Both modules are ignored here and no store is chosen from them; Unity IAP's builder
        /// takes the store it talks to from the modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products
        {
            get { return new HashSet<ProductDefinition>(definitions); }
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (definitions.Find(d => d.id == id) == null)
            {
                definitions.Add(new ProductDefinition(id, type));
            }
            return this;
        }

        internal List<ProductDefinition> Definitions
        {
            get { return definitions; }
        }
    }

    /// <summary>Initialize answers at once: OnInitialized with every product asked for, priced from the catalogue.</summary>
    public static class UnityPurchasing
    {
        // The store's catalogue, in US dollars, by the end of each product id that the game asks
        // for: the gem packs of CSV/itemGemData and the package offer.
        private static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal>
        {
            { ".gem.1", 4.99m }, { ".gem.first", 0.99m }, { ".package.1", 19.99m },
        };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.Definitions)
            {
                // The id stands as title; a product missing from the catalogue can't be bought.
                string key = Catalogue.Keys.FirstOrDefault(k => d.storeSpecificId.EndsWith(k));
                decimal price = key != null ? Catalogue[key] : 0m;
                products.Add(new Product(d, new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), d.storeSpecificId, string.Empty, "USD", price)) { availableToPurchase = key != null });
            }
            Debug.Log("[IAP] Initialize with " + products.Count + " products");
            LocalStore store = new LocalStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        private class LocalStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private int transactions;

            public LocalStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.Log("[IAP] Unknown product " + productId);
                    Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(string.Empty, productId, string.Empty, string.Empty, 0m));
                    StoreRunner.Later(() => listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                InitiatePurchase(product);
            }

            /// <summary>
            /// availableToPurchase is not checked here: with TestPays set, a product missing from
            /// the catalogue is still paid, where Unity IAP fails it with ProductUnavailable.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.TestPays)
                {
                    Debug.Log("[IAP] Purchase of " + product.definition.id + " not paid");
                    StoreRunner.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                transactions++;
                product.transactionID = "test-" + transactions;
                product.receipt = "{\"Store\":\"test\",\"TransactionID\":\"" + product.transactionID + "\"}";
                Debug.Log("[IAP] Purchase of " + product.definition.id + " paid by the test seam");
                // What ProcessPurchase returns is dropped, so Pending and Complete act alike here;
                // Unity IAP holds a Pending purchase until ConfirmPendingPurchase is called for
                // it.
                StoreRunner.Later(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // This only logs; Unity IAP finishes the pending transaction with the store here.
                Debug.Log("[IAP] ConfirmPendingPurchase " + product.definition.id);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                // Any extension comes back as null here, where Unity IAP hands back the extension
                // its store provides.
                return default(T);
            }
        }

        // A store answers a purchase on a later frame, as the game's callers expect (they show their
        // waiting state after InitiatePurchase returns). Kept hidden across scene loads.
        private class StoreRunner : MonoBehaviour
        {
            private static StoreRunner runner;

            public static void Later(Action answer)
            {
                if (runner == null)
                {
                    GameObject go = new GameObject("[Store]");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    runner = go.AddComponent<StoreRunner>();
                }
                runner.StartCoroutine(Answer(answer));
            }

            private static System.Collections.IEnumerator Answer(Action answer)
            {
                yield return null;
                answer();
            }
        }
    }
}
