// Stand-in for Unity IAP (UnityEngine.Purchasing). There is no store: initialising lists every added
// product as available with no receipt, every purchase answers unpaid (OnPurchaseFailed with
// PaymentDeclined) and Apple restore reports failure. Answers arrive on the next frame, as from a store.
// Nothing here ever grants a purchase; a test that needs a paid store implements the interfaces itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule s_Instance;
        public static StandardPurchasingModule Instance() { return s_Instance ?? (s_Instance = new StandardPurchasingModule()); }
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
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
            isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    /// <summary>A store product. The stand-in store's products never hold a receipt.</summary>
    public class Product
    {
        protected internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition; this.metadata = metadata;
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true in this stub, unlike Unity IAP, where the store reports whether each product
        /// can be bought.
        /// </summary>
        public virtual bool availableToPurchase { get { return true; } }
        public virtual string receipt { get { return null; } }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products;
        public ProductCollection(IEnumerable<Product> products) { m_Products = new List<Product>(products); }
        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        protected internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        private ConfigurationBuilder() { }

        /// <summary>
        /// Ignores the modules passed in. In Unity IAP, the purchasing module decides which store
        /// the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!m_Products.Exists(p => p.id == id)) m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>On the next frame, calls listener.OnInitialized with every added product listed.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.m_Products)
                products.Add(new Product(d, new ProductMetadata("", d.id, "", "", 0m)));
            var store = new StandInStore(listener, new ProductCollection(products));
            PurchasingDispatcher.Post(listener, () => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store behind the controller and the extensions: it declines every purchase.</summary>
    internal sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener m_Listener;
        public StandInStore(IStoreListener listener, ProductCollection products) { m_Listener = listener; this.products = products; }
        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("[Purchasing] purchase of " + (product != null ? product.definition.id : "null") + " declined (no store)");
            var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
            PurchasingDispatcher.Post(m_Listener, () => m_Listener.OnPurchaseFailed(product, reason));
        }

        public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
        /// <summary>
        /// Does nothing in this stub. In Unity IAP, it tells the store that a purchase left Pending
        /// has been delivered, so the store can finish the transaction.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) { }

        public T GetExtension<T>() where T : IStoreExtension { return this is T ext ? ext : default(T); }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[Purchasing] restore failed (no store)");
            if (callback != null) PurchasingDispatcher.Post(m_Listener, () => callback(false));
        }
    }

    /// <summary>Hidden object that delivers store answers on the next frame, skipping destroyed listeners.</summary>
    internal sealed class PurchasingDispatcher : MonoBehaviour
    {
        private static PurchasingDispatcher s_Instance;
        private readonly List<KeyValuePair<IStoreListener, Action>> m_Queue = new List<KeyValuePair<IStoreListener, Action>>();

        public static void Post(IStoreListener listener, Action answer)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("UnityPurchasing");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<PurchasingDispatcher>();
            }
            s_Instance.m_Queue.Add(new KeyValuePair<IStoreListener, Action>(listener, answer));
        }

        private void Update()
        {
            var due = m_Queue.ToArray();
            m_Queue.Clear();
            foreach (var item in due)
            {
                if (item.Key is Object o && o == null) continue;
                try { item.Value(); }
                catch (Exception e) { Debug.LogError(e); } // as an exception in a store callback is logged
            }
        }
    }
}
