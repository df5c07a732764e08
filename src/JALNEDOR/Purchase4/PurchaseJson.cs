/*
 * Server reply for Buy and CheckReceipt. It carries the purchase state, ids and renewal flag, and
 * turns the millisecond timestamps into UTC DateTime values.
 */
using System;
using UnityEngine;

namespace JALNEDOR.Purchase4
{
    [Serializable]
    public class PurchaseJson : JALNEDOR.Json.JsonBase
    {
        public bool purchaseState;
        public string transactionId;
        public string productId;
        public bool autoRenewing;
        public Int64 startTimeMillis;
        public Int64 expiryTimeMillis;

        #region プロティパイ

        public readonly static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 日付変換
        /// </summary>
        /// <param name="timeMillis">ミリ秒</param>
        /// <returns></returns>
        private DateTime JavaToCSharp(Int64 timeMillis)
        {
            // The milliseconds are counted from the Unix epoch in UTC. For example, 86,400,000
            // gives 1970-01-02 00:00 UTC, and a missing value of 0 gives the epoch itself.
            return Jan1st1970.AddMilliseconds(timeMillis);
        }

        /// <summary>
        /// 開始日時
        /// </summary>
        public DateTime StartTime
        {
            get { return JavaToCSharp(startTimeMillis); }
        }

        /// <summary>
        /// 終了日時
        /// </summary>
        public DateTime ExpiryTime
        {
            get { return JavaToCSharp(expiryTimeMillis); }
        }

        #endregion
    }
}
