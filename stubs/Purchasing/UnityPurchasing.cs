// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): a store whose products and prices come from catalogue.json.
// Nobody pays here: every purchase fails as declined, unless a test sets PayNext.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // The stand-in's own, not Unity IAP's: only a test sets it; the next purchase is paid, then it is false again.
        public static bool PayNext;

        // Non-consumables paid for in this run; a restore hands them back.
        static readonly HashSet<string> owned = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            JsonData catalogue = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Purchasing", "catalogue.json")));
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                // A product the store does not sell is not offered.
                if (catalogue.ContainsKey(definition.id))
                {
                    JsonData item = catalogue[definition.id];
                    products.Add(new Product(definition, new ProductMetadata((string)item["price"], decimal.Parse(item["amount"].ToString(), System.Globalization.CultureInfo.InvariantCulture), (string)item["currency"])));
                }
            }
            if (products.Count == 0)
            {
                Debug.Log("[Unity IAP] no products available");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("[Unity IAP] initialised with " + products.Count + " products");
            var store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!PayNext)
                {
                    Debug.Log("[Unity IAP] " + product.definition.id + ": payment declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                PayNext = false;
                Debug.Log("[Unity IAP] " + product.definition.id + ": paid " + product.metadata.localizedPriceString);
                if (product.definition.type == ProductType.NonConsumable)
                    owned.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>()
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[Unity IAP] restore: " + owned.Count + " bought");
                foreach (Product product in products.all)
                {
                    if (owned.Contains(product.definition.id))
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                callback(true);
            }
        }

        // Called by EngineHost.Reset: nothing bought, nothing paid.
        static void ResetState()
        {
            PayNext = false;
            owned.Clear();
        }
    }
}
