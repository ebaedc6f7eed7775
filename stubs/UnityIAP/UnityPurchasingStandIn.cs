// Stand-in test hooks for the Unity IAP stand-in (no Unity IAP counterpart): let a purchase succeed, read purchases.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    /// <summary>For tests only: the game itself never calls this.</summary>
    public static class UnityPurchasingStandIn
    {
        private static readonly List<string> purchases = new List<string>();

        /// <summary>When true, the next purchase is paid (then it goes back to false); otherwise purchases are declined.</summary>
        public static bool NextPurchaseSucceeds;

        internal static int Generation;

        static UnityPurchasingStandIn()
        {
            Engine.Resetting += () =>
            {
                NextPurchaseSucceeds = false;
                purchases.Clear();
                Generation++;
            };
        }

        /// <summary>Product ids of the paid purchases so far, in order.</summary>
        public static List<string> Purchases
        {
            get { return new List<string>(purchases); }
        }

        internal static ProductMetadata MetadataFor(string productId)
        {
            return new ProductMetadata("$0.01", "USD", 0.01m);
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
