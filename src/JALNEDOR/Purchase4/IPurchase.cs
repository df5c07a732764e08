using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// 購入処理の結果です. PurchaseBase hands itself to its success and failure callbacks as this.
    /// </summary>
    public interface IPurchase
    {
        /// <summary>
        /// 購入状態から渡されてきた文字列をもとに購入状態を返します
        /// </summary>
        Product GetProduct(string productId);
    }
}
