/*
 * Android subscription buyer. After store setup it starts a purchase when no receipt exists,
 * otherwise it asks the server to check the receipt and buys again if the subscription no longer
 * renews.
 */
using System;

using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Subscription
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
            get { return JALNEDOR.Url.AndroidSubscription; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.Subscription; }
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            // Unlike the consumable buyer, an existing receipt goes to CheckReceipt rather than
            // Buy, because a subscription must be validated instead of delivered.
            if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
            {
                InitiatePurchase();
            }
            else
            {
                CheckReceipt();
            }
        }

        protected override void CheckReceiptSuccess(PurchaseJson purchaseJson)
        {
            base.CheckReceiptSuccess(purchaseJson);

            // Reached only when the base did not throw, meaning purchaseState was true. If the
            // subscription renews, nothing more happens. If it does not renew, a new purchase
            // starts.
            if (purchaseJson.autoRenewing)
            {
                return;
            }

            InitiatePurchase();
        }
    }
}
