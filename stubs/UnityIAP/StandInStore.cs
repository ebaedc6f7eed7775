// Stand-in for the store behind Unity IAP's IStoreController / IExtensionProvider: purchases answer on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    internal sealed class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection collection;
        private readonly int generation;
        private Product purchasing;
        private readonly HashSet<Product> awaitingConfirmation = new HashSet<Product>();

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            collection = new ProductCollection(products);
            generation = UnityPurchasingStandIn.Generation;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                Answer(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (purchasing != null || awaitingConfirmation.Contains(product))
            {
                Answer(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            purchasing = product;
            bool paid = UnityPurchasingStandIn.TakeNextPurchase();
            Answer(() =>
            {
                purchasing = null;
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                UnityPurchasingStandIn.RecordPurchase(product.definition.id);
                // Once ProcessPurchase returns Pending, that product is refused here with
                // ExistingPurchasePending from then on, because this store offers no
                // ConfirmPendingPurchase, which Unity IAP's controller has.
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                {
                    awaitingConfirmation.Add(product);
                }
            });
        }

        private void Answer(Action action)
        {
            Engine.Post(() =>
            {
                if (generation == UnityPurchasingStandIn.Generation)
                {
                    action();
                }
            });
        }
    }
}
