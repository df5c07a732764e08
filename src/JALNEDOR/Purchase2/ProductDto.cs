/*
 * Plain serializable record for one purchasable product: its server fields, its sale window as
 * day-of-week, time and date values, and the matching Unity IAP Product with a purchased flag.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase2
{
    [Serializable]
    public class ProductDto
    {
        public int id;
        public string name;
        public string productId;
        public int volume;
        public int price;
        public int productType;

        public int weekday; //平日フェア
        public TimeSpan dayStart; //開始時間
        public TimeSpan dayEnd; //終了時間

        public DateTime start; //日付開始
        public DateTime end; //日付終了

        public Product product; //商品情報
        public bool isPurchased; //購入済み この商品は購入したかどうか
    }
}
