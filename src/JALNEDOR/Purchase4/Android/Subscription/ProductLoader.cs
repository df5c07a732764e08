/*
 * Loads the Android subscription product list from the server through ProductLoaderBase, then
 * registers every returned id with the store as a subscription.
 */
using System;

namespace JALNEDOR.Purchase4.Android.Subscription
{
    /// <summary>
    /// 商品情報を取得します
    /// </summary>
    public class ProductLoader : ProductLoaderBase
    {
        public ProductLoader(string generateId, Action<IPurchase> success, Action<IPurchase> failure)
            : base(generateId, success, failure)
        {
        }

        /// <summary>
        /// API通信先
        /// </summary>
        public override string Url
        {
            get { return JALNEDOR.Url.AndroidSubscription; }
        }

        public override UnityEngine.Purchasing.ProductType ProductType
        {
            get { return UnityEngine.Purchasing.ProductType.Subscription; }
        }
    }
}
