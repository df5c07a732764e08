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
            handlers["/LoginBonus/GetLoginBonus"] = this.GetLoginBonus;
            handlers["/LoginBonus/ReceiveLoginBonus"] = this.ReceiveLoginBonus;
            handlers["/News/GetNews"] = this.GetNews;
            handlers["/News/SetRead"] = this.SetNewsRead;
            handlers["/News/SetDelete"] = this.SetNewsDelete;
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
    
        #region LoginBonus

        private static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The login bonuses of mst/13.json not yet received today: the normal one (event_flag 0)
        /// going round its totalCount days, each event one (event_flag 1) until its last day;
        /// currentCount is the 0-based day to receive.
        /// </summary>
        private Dictionary<string, object> GetLoginBonus(Form form)
        {
            string generateId = form.Required("generate_id");
            JsonNode normal = null;
            var events = new JsonArray();
            foreach (JsonNode row in this.ReadData("mst/13.json")?.AsArray() ?? new JsonArray())
            {
                LoginBonusRecord record = this.store.LoginBonuses.Find(r => r.GenerateId == generateId && r.Id == (int)row["id"]);
                int count = record == null ? 0 : record.Count;
                int total = (int)row["totalCount"];
                if ((record != null && record.LastDate == Today()) || ((int)row["event_flag"] == 1 && count >= total))
                {
                    continue;
                }
                JsonNode bonus = row.DeepClone();
                bonus["currentCount"] = (int)row["event_flag"] == 1 ? count : count % total;
                if ((int)row["event_flag"] == 1)
                {
                    events.Add(bonus);
                }
                else if (normal == null)
                {
                    normal = bonus;
                }
            }
            return new Dictionary<string, object>
            {
                ["loginBonusFlag"] = normal != null ? 1 : 0,
                ["loginBonus"] = normal,
                ["eventLoginBonusFlag"] = events.Count > 0 ? 1 : 0,
                ["eventLoginBonus"] = events,
            };
        }

        /// <summary> Counts today's day of a login bonus as received, once a day. </summary>
        private Dictionary<string, object> ReceiveLoginBonus(Form form)
        {
            string generateId = form.Required("generate_id");
            int id = form.Int("id");
            JsonNode row = null;
            foreach (JsonNode node in this.ReadData("mst/13.json")?.AsArray() ?? new JsonArray())
            {
                if ((int)node["id"] == id)
                {
                    row = node;
                }
            }
            if (row == null)
            {
                throw new ServerError("no such login bonus");
            }
            LoginBonusRecord record = this.store.LoginBonuses.Find(r => r.GenerateId == generateId && r.Id == id);
            if (record == null)
            {
                record = new LoginBonusRecord { GenerateId = generateId, Id = id };
                this.store.LoginBonuses.Add(record);
            }
            if (record.LastDate == Today() || ((int)row["event_flag"] == 1 && record.Count >= (int)row["totalCount"]))
            {
                throw new ServerError("already received");
            }
            record.Count++;
            record.LastDate = Today();
            this.Save();
            return null;
        }

        #endregion

        #region News

        /// <summary> The news and presents of data/shops/news.json this user has not deleted, with their read flags. </summary>
        private Dictionary<string, object> GetNews(Form form)
        {
            string generateId = form.Required("generate_id");
            JsonNode data = this.ReadData("shops/news.json");
            var reply = new Dictionary<string, object>();
            foreach (string list in new[] { "newsList", "presentList" })
            {
                var rows = new JsonArray();
                foreach (JsonNode row in data?[list]?.AsArray() ?? new JsonArray())
                {
                    NewsRecord record = this.store.News.Find(r => r.GenerateId == generateId && r.Type == (int)row["type"] && r.Id == (int)row["id"]);
                    if (record != null && record.Deleted)
                    {
                        continue;
                    }
                    JsonNode news = row.DeepClone();
                    news["read"] = record != null && record.Read ? 1 : 0;
                    rows.Add(news);
                }
                reply[list] = rows;
            }
            return reply;
        }

        /// <summary> Marks a news read; a present is received with it, so a present already read is refused. </summary>
        private Dictionary<string, object> SetNewsRead(Form form)
        {
            NewsRecord record = this.NewsRecordOf(form.Required("generate_id"), form.Int("type"), form.Int("id"));
            if (record.Type == 2 && record.Read)
            {
                throw new ServerError("present already received");
            }
            record.Read = true;
            this.Save();
            return null;
        }

        /// <summary> Deletes the news and presents of the two id lists (csv); answers the lists left. </summary>
        private Dictionary<string, object> SetNewsDelete(Form form)
        {
            string generateId = form.Required("generate_id");
            foreach (var list in new[] { (1, form["news"]), (2, form["present"]) })
            {
                foreach (string id in (list.Item2 ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    this.NewsRecordOf(generateId, list.Item1, int.Parse(id, System.Globalization.CultureInfo.InvariantCulture)).Deleted = true;
                }
            }
            this.Save();
            return this.GetNews(form);
        }

        private NewsRecord NewsRecordOf(string generateId, int type, int id)
        {
            NewsRecord record = this.store.News.Find(r => r.GenerateId == generateId && r.Type == type && r.Id == id);
            if (record == null)
            {
                record = new NewsRecord { GenerateId = generateId, Type = type, Id = id };
                this.store.News.Add(record);
            }
            return record;
        }

        #endregion
    }
}
