/*
 * iOS consumable buyer. After store setup it restores Apple transactions first and only then
 * decides, with the same receipt test as Android, between a new purchase and a server Buy check.
 */
using System;

using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.iOS.Consumable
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
            get { return JALNEDOR.Url.iOSConsumable; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.Consumable; }
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            Restore((result) =>
                {
                    // A failed restore ends the flow silently: neither a purchase nor a check
                    // starts, and no callback is called.
                    if (result == false)
                    {
                        return;
                    }

                    // Runs after the restore, so Product can now carry a receipt the restore
                    // brought back.
                    if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
                    {
                        InitiatePurchase();
                    }
                    else
                    {
                        CheckBuy();
                    }
                }
            );
        }
    }
}
