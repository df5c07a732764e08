/*
 * Loads products rather than buying them. The constructor first asks the server for the product
 * list and only then registers every returned id with Unity IAP through Initialize. OnInitialized
 * reports success as soon as the store is ready. The overload of CheckReceipt that takes no id is
 * sealed as a no-op.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// 商品情報を取得します
    /// </summary>
    public abstract class ProductLoaderBase : PurchaseBase
    {
        public ProductLoaderBase(string generateId, Action<IPurchase> success = null, Action<IPurchase> failure = null)
        {
            // This runs before the store is set up, so only Url may be used here. The subclasses
            // return a constant from it.
            PurchaseController controller = new PurchaseController(generateId, Url);
            controller.GetJudgeProductInfo(
                (productJson) =>
                {
                    ProductJson = productJson;

                    // GetLength(0) of a one-dimensional array is its length. For example, three
                    // products give the ids {p0, p1, p2}, and p0 becomes ProductId.
                    int length = productJson.productList.GetLength(0);
                    string[] productId = new string[length];

                    for (int i = 0; i < length; i++)
                    {
                        productId[i] = productJson.productList[i].productId;
                    }

                    // Initialize is called only after the server replies. Until then the store
                    // controller is unset, and Products and GetProduct must not be used.
                    Initialize(generateId, success, failure, productId);
                },
                () =>
                {
                    if (failure != null)
                    {
                        failure(this);
                    }
                });
        }

        /// <summary>
        /// 商品情報
        /// </summary>
        public ProductJson ProductJson { get; protected set; }

        /// <summary>
        /// 初期化処理の成功コールバック
        /// </summary>
        /// <param name="controller">課金処理</param>
        /// <param name="extensions">拡張機能</param>
        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            // Store readiness alone counts as success for a loader. No purchase or server check
            // follows.
            Success();
        }

        /// <summary>
        /// レシート確認を行います
        /// </summary>
        /// <param name="success">成功時の処理</param>
        /// <param name="failure">失敗時の処理</param>
        public sealed override void CheckReceipt(Action<PurchaseJson> success, Action failure)
        {
        }
    }
}
