// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): a store with the builder's products where a purchase is declined unless a test allows it.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>Sets up the store on a later frame: OnInitialized with the builder's products,
        /// or OnInitializeFailed(NoProductsAvailable) when it declares none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                products.Add(new Product(definition, UnityPurchasingStandIn.MetadataFor(definition.id)));
            }
            int generation = UnityPurchasingStandIn.Generation;
            Engine.Post(() =>
            {
                if (generation != UnityPurchasingStandIn.Generation)
                {
                    return;
                }
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                StandInStore store = new StandInStore(listener, products);
                listener.OnInitialized(store, store);
            });
        }
    }
}
