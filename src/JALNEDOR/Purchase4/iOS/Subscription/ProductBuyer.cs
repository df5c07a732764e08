/*
 * iOS subscription buyer. After store setup it restores Apple transactions and then buys or checks
 * the receipt. Checks of subscriptions that no longer renew start a new purchase, and failures
 * with an empty server error are ignored.
 */
using System;

using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.iOS.Subscription
{
    public class ProductBuyer : ProductBuyerBase
    {
        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
            : base(generateId, productId, success, failure)
        {
        }

        /// <summary>
        /// API通信先
        /// </summary>
        public override string Url
        {
            get { return JALNEDOR.Url.iOSSubscription; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.Subscription; }
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            Restore((result) =>
            {
                // A failed restore stops here without any callback.
                if (result == false)
                {
                    return;
                }

                if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
                {
                    InitiatePurchase();
                }
                else
                {
                    CheckReceipt();
                }
            }
            );
        }

        protected override void CheckReceiptSuccess(PurchaseJson purchaseJson)
        {
            base.CheckReceiptSuccess(purchaseJson);

            // Reached even when purchaseState was false, as long as the overridden
            // CheckReceiptFailed returned instead of throwing. A subscription that does not renew
            // then triggers a new purchase.
            if (purchaseJson.autoRenewing)
            {
                return;
            }

            InitiatePurchase();
        }

        protected override void CheckReceiptFailed()
        {
            // If the server replied and its error is empty, the failure is ignored: no Failure
            // call, no flag and no exception. When no reply was stored or an error is present, the
            // base reports failure and throws.
            if (PurchaseJson != null && string.IsNullOrEmpty(PurchaseJson.error))
            {
                return;
            }

            base.CheckReceiptFailed();
        }
    }
}
