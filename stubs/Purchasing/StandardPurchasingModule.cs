// Stands in for Unity IAP's StandardPurchasingModule: a billing stand-in where every purchase is answered unpaid.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store module. Nothing is ever charged: InitiatePurchase answers OnPurchaseFailed with
    /// PaymentDeclined. FOR TESTS ONLY: a test's own call to <see cref="TestSetPaid"/> makes the
    /// next purchase of that product paid, so ProcessPurchase gets the product with a receipt and a
    /// transaction id. It is internal, seen by the test assembly alone: no player command, start option,
    /// setting or environment variable reaches it.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;
        private static readonly List<string> paid = new List<string>();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }

        /// <summary>
        /// FOR TESTS ONLY. The next InitiatePurchase of the product with this id is paid (once).
        /// </summary>
        internal static void TestSetPaid(string productId)
        {
            paid.Add(productId);
        }

        /// <summary>
        /// Takes the paid mark of a product; false when no test has set one.
        /// </summary>
        internal static bool TakePaid(string productId)
        {
            return paid.Remove(productId);
        }

        /// <summary>
        /// Gives the product a new paid transaction: a transaction id and a receipt in Unity IAP's
        /// receipt shape.
        /// </summary>
        internal static void Pay(Product product)
        {
            string transactionId = Guid.NewGuid().ToString("N");
            product.transactionID = transactionId;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"" + product.definition.id + "\"}";
        }
    }
}
