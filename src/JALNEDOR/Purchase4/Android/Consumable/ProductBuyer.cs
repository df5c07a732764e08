/*
 * Android consumable buyer. It points PurchaseBase at the Android consumable endpoint and, once
 * the store is ready, either starts a new purchase or checks an existing one.
 */
using System;

using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Consumable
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
            get { return JALNEDOR.Url.AndroidConsumable; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.Consumable; }
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            // Without a product, receipt or transaction id a new store purchase starts. Otherwise
            // the stored receipt goes straight to the server Buy check, whose success confirms the
            // pending consumable.
            if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
            {
                InitiatePurchase();
            }
            else
            {
                CheckBuy();
            }
        }
    }
}
