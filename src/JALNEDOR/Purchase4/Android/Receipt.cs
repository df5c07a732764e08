/*
 * Reads an Android purchase receipt in two lazy steps. Receipt's Payload string is parsed into
 * Payload, which holds the inner json string and signature. Payload.Json then parses that inner
 * string into the order fields. The base Receipt uses the field names of Unity IAP's receipt JSON.
 */
using System;

using UnityEngine;

namespace JALNEDOR.Purchase4.Android
{
    public class Json
    {
        public bool autoRenewing;
        public string orderId;
        public string packageName;
        public string productId;
        public Int64 purchaseTime;
        public string developerPayload;
        public string purchaseToken;
    }

    public class Payload
    {
        public string json;
        public string signature;

        public Json _json;

        public Json Json
        {
            get
            {
                if (_json == null)
                {
                    _json = JsonUtility.FromJson<Json>(json);
                }

                return _json;
            }
        }
    }

    public class Receipt : Purchase4.Receipt
    {
        private Payload _payloadData;

        public Payload PayloadData
        {
            get
            {
                if (_payloadData == null)
                {
                    // Parsed only on the first read and cached afterwards. A null result from
                    // JsonUtility leaves the cache empty, so the next read parses again.
                    _payloadData = JsonUtility.FromJson<Payload>(Payload);
                }

                return _payloadData;
            }
        }
    }
}

namespace JALNEDOR.Purchase4
{
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
