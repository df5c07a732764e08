/*
 * iOS loaders run an Apple restore before each id-based receipt check, so the store holds the
 * latest receipts when the check reads Product.receipt.
 */
using System;

namespace JALNEDOR.Purchase4.iOS
{
    /// <summary>
    /// 商品情報を取得します
    /// </summary>
    public abstract class ProductLoaderBase : Purchase4.ProductLoaderBase
    {
        public ProductLoaderBase(string generateId, Action<IPurchase> success, Action<IPurchase> failure)
            : base(generateId, success, failure)
        {
        }

        /// <summary>
        /// レシート確認を行います
        /// </summary>
        /// <param name="productId">プロダクトID</param>
        /// <param name="success">成功時の処理</param>
        /// <param name="failure">失敗時の処理</param>
        public override void CheckReceipt(string productId, Action<PurchaseJson> success, Action failure)
        {
            Restore((result) =>
            {
                if (result)
                {
                    base.CheckReceipt(productId, success, failure);
                }
                else
                {
                    // When the restore fails, only the caller's failure action runs.
                    // CheckReceiptFailed is not called, so nothing throws and IsFailure stays
                    // unchanged.
                    if (failure != null)
                    {
                        failure.Invoke();
                    }
                }
            });
        }
    }
}
