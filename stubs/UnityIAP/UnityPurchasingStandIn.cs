// Stand-in test hooks for the Unity IAP stand-in (no Unity IAP counterpart): let a purchase succeed, set store prices, read purchases.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    /// <summary>For tests only: the game itself never calls this.</summary>
    public static class UnityPurchasingStandIn
    {
        private static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
        private static readonly List<string> purchases = new List<string>();

        /// <summary>When true, the next purchase is paid (then it goes back to false); otherwise purchases are declined.</summary>
        public static bool NextPurchaseSucceeds;

        internal static int Generation;

        static UnityPurchasingStandIn()
        {
            Engine.Resetting += () =>
            {
                NextPurchaseSucceeds = false;
                prices.Clear();
                purchases.Clear();
                Generation++;
            };
        }

        /// <summary>Product ids of the paid purchases so far, in order.</summary>
        public static List<string> Purchases
        {
            get { return new List<string>(purchases); }
        }

        /// <summary>The store's price for a product, used by stores initialised afterwards
        /// (default: 0.01 USD, "$0.01", as Unity's own test store shows).</summary>
        public static void SetPrice(string productId, decimal price, string isoCurrencyCode, string priceString)
        {
            prices[productId] = new ProductMetadata(priceString, productId, string.Empty, isoCurrencyCode, price);
        }

        internal static ProductMetadata MetadataFor(string productId)
        {
            if (prices.TryGetValue(productId, out ProductMetadata metadata))
            {
                return new ProductMetadata(metadata.localizedPriceString, metadata.localizedTitle,
                    metadata.localizedDescription, metadata.isoCurrencyCode, metadata.localizedPrice);
            }
            return new ProductMetadata("$0.01", productId, string.Empty, "USD", 0.01m);
        }

        internal static bool TakeNextPurchase()
        {
            bool paid = NextPurchaseSucceeds;
            NextPurchaseSucceeds = false;
            return paid;
        }

        internal static void RecordPurchase(string productId)
        {
            purchases.Add(productId);
        }
    }
}
