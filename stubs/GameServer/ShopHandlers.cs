// The game server stand-in: the shops' paths (diamond purchase receipt checks, gacha, login bonus, news).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Server
    {
        partial void AddShopHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers)
        {
            foreach (string section in new[] { "/AndroidConsumable/", "/iOSConsumable/" })
            {
                handlers[section + "GetJudgeProductInfo"] = this.GetJudgeProductInfo;
                handlers[section + "Buy"] = this.BuyProduct;
                handlers[section + "CheckReceipt"] = this.CheckProductReceipt;
            }
        }

        #region Purchase

        /// <summary> The diamond products of data/shops/products.json. </summary>
        private Dictionary<string, object> GetJudgeProductInfo(Form form)
        {
            return new Dictionary<string, object> { ["productList"] = this.ReadData("shops/products.json") ?? new JsonArray() };
        }

        /// <summary>
        /// The receipt check of a purchase: paid only for a receipt of the billing stand-in for this
        /// product whose transaction was not credited before (purchaseState false otherwise).
        /// </summary>
        private Dictionary<string, object> BuyProduct(Form form)
        {
            string generateId = form.Required("generateId");
            string productId = form.Required("productId");
            string transactionId = ReceiptTransaction(form["receipt"], productId);
            if (transactionId == null || this.store.Purchases.Exists(p => p.TransactionId == transactionId))
            {
                return new Dictionary<string, object> { ["purchaseState"] = false, ["productId"] = productId };
            }
            this.store.Purchases.Add(new PurchaseRecord { GenerateId = generateId, ProductId = productId, TransactionId = transactionId, Time = Now() });
            this.Save();
            return new Dictionary<string, object> { ["purchaseState"] = true, ["transactionId"] = transactionId, ["productId"] = productId };
        }

        /// <summary> True for a receipt of a purchase this user was credited with. </summary>
        private Dictionary<string, object> CheckProductReceipt(Form form)
        {
            string generateId = form.Required("generateId");
            string productId = form.Required("productId");
            string transactionId = ReceiptTransaction(form["receipt"], productId);
            bool paid = transactionId != null && this.store.Purchases.Exists(p => p.TransactionId == transactionId && p.GenerateId == generateId);
            return new Dictionary<string, object> { ["purchaseState"] = paid, ["transactionId"] = transactionId, ["productId"] = productId };
        }

        /// <summary> The transaction id of a billing stand-in receipt for the product, or null. </summary>
        private static string ReceiptTransaction(string receipt, string productId)
        {
            try
            {
                JsonNode node = JsonNode.Parse(receipt ?? string.Empty);
                if ((string)node["Store"] == "StandIn" && (string)node["Payload"] == productId && !string.IsNullOrEmpty((string)node["TransactionID"]))
                {
                    return (string)node["TransactionID"];
                }
            }
            catch (JsonException)
            {
            }
            return null;
        }

        #endregion
    }
}
