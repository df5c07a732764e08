using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// 購入処理の結果です.
    /// PurchaseBase hands itself to its success and failure callbacks as this.
    /// </summary>
    public interface IPurchase
    {
        /// <summary>
        /// The store's product of that id.
        /// </summary>
        Product GetProduct(string productId);
    }
}
