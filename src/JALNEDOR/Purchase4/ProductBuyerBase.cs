/*
 * Base class for buyers. It adds a receipt-and-transaction check in front of
 * PurchaseBase.ProcessPurchase and, once the store answers a purchase started by InitiatePurchase,
 * sends it to the server Buy check.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// 購入処理を行います
    /// </summary>
    public abstract class ProductBuyerBase : PurchaseBase
    {
        public ProductBuyerBase(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
            : base(generateId, productId, success, failure)
        {
        }

        /// <summary>
        /// 購入レシート(iOS専用)
        /// </summary>
        public string Receipt { get; protected set; }

        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Events without a receipt or transaction id stay Pending, and the armed handler is
            // left in place for a later event.
            if (string.IsNullOrEmpty(e.purchasedProduct.receipt) || string.IsNullOrEmpty(e.purchasedProduct.transactionID))
            {
                return PurchaseProcessingResult.Pending;
            }

            return base.ProcessPurchase(e);
        }

        protected override PurchaseProcessingResult ProcessPurchaseInitiatePurchase(PurchaseEventArgs e)
        {
            // The Buy check runs against Product, which ProcessPurchase has just set to the
            // purchased product. The base then returns Pending, so the purchase stays open until
            // CheckBuySuccess confirms a consumable.
            CheckBuy();

            return base.ProcessPurchaseInitiatePurchase(e);
        }
    }
}
