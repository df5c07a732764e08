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
            handlers["/Gacha/LoadGachaDataList"] = this.LoadGachaDataList;
            handlers["/Gacha/ExecuteGacha"] = this.ExecuteGacha;
            handlers["/Gacha/ShorterWork"] = this.ShorterWork;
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
    
        #region Gacha

        /// <summary> A time long past: a gacha with no cooldown. </summary>
        private const string NoCooldown = "2000-01-01 00:00:00";

        /// <summary>
        /// The gacha tables and gachas of data/shops/gacha.json, each gacha with this user's step,
        /// cycle and cooldown end, and the master versions.
        /// </summary>
        private Dictionary<string, object> LoadGachaDataList(Form form)
        {
            string generateId = form.Required("generate_id");
            JsonNode data = this.ReadData("shops/gacha.json");
            var mstList = new JsonArray();
            foreach (JsonNode row in data?["mstGachaList"]?.AsArray() ?? new JsonArray())
            {
                GachaRecord record = this.GachaRecordOf(generateId, (int)row["group_id"], GachaType(row), false);
                JsonNode mst = row.DeepClone();
                mst["user_step"] = record.Step;
                mst["user_cycle"] = record.Cycle;
                mst["next_datetime"] = record.NextDatetime ?? NoCooldown;
                mstList.Add(mst);
            }
            return new Dictionary<string, object>
            {
                ["gachaDataList"] = data?["gachaDataList"]?.DeepClone() ?? new JsonArray(),
                ["mstGachaList"] = mstList,
                ["versionList"] = this.ReadData("versions.json") ?? new JsonArray(),
            };
        }

        /// <summary>
        /// Records a draw (the client draws and sends obtain_data): refused while the gacha cools
        /// down, for another step or cycle than the user's, or once a step-up's cycles are used up.
        /// A step-up moves to its next step (after the last, the next cycle); a gacha with
        /// interval_seconds starts its cooldown.
        /// </summary>
        private Dictionary<string, object> ExecuteGacha(Form form)
        {
            string generateId = form.Required("generate_id");
            int groupId = form.Int("group_id");
            int type = form.Int("type");
            GachaRecord record = this.GachaRecordOf(generateId, groupId, type, true);
            var rows = new List<JsonNode>();
            foreach (JsonNode row in this.ReadData("shops/gacha.json")?["mstGachaList"]?.AsArray() ?? new JsonArray())
            {
                if ((int)row["group_id"] == groupId && GachaType(row) == type)
                {
                    rows.Add(row);
                }
            }
            JsonNode mst = rows.Find(r => type != 0 || (int)r["step"] == record.Step);
            if (mst == null)
            {
                throw new ServerError("no such gacha");
            }
            if (record.NextDatetime != null && DateTime.Parse(record.NextDatetime, System.Globalization.CultureInfo.InvariantCulture) > DateTime.Now)
            {
                throw new ServerError("gacha is cooling down");
            }
            if (form.Int("step") != record.Step || form.Int("cycle") != record.Cycle || ((int)mst["cycle"] > 0 && record.Cycle >= (int)mst["cycle"]))
            {
                throw new ServerError("step or cycle does not match");
            }
            if (type == 0)
            {
                record.Step++;
                if (!rows.Exists(r => (int)r["step"] == record.Step))
                {
                    record.Step = 1;
                    record.Cycle++;
                }
            }
            int interval = (int?)mst["interval_seconds"] ?? 0;
            if (interval > 0)
            {
                record.NextDatetime = DateTime.Now.AddSeconds(interval).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            this.InsertHistory(form);
            return this.LoadGachaDataList(form);
        }

        /// <summary> Ends a gacha's cooldown (the client pays the diamonds). </summary>
        private Dictionary<string, object> ShorterWork(Form form)
        {
            GachaRecord record = this.GachaRecordOf(form.Required("generate_id"), form.Int("group_id"), form.Int("type"), true);
            record.NextDatetime = null;
            this.Save();
            return this.LoadGachaDataList(form);
        }

        /// <summary> The type the client sends for a gacha: 0 for a step-up, else its id. </summary>
        private static int GachaType(JsonNode row)
        {
            return (int)row["step"] > 0 ? 0 : (int)row["id"];
        }

        private GachaRecord GachaRecordOf(string generateId, int groupId, int type, bool add)
        {
            GachaRecord record = this.store.Gachas.Find(r => r.GenerateId == generateId && r.GroupId == groupId && r.Type == type);
            if (record == null)
            {
                record = new GachaRecord { GenerateId = generateId, GroupId = groupId, Type = type };
                if (add)
                {
                    this.store.Gachas.Add(record);
                }
            }
            return record;
        }

        #endregion
    }
}
