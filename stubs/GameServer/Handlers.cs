// The game server stand-in: one handler per path; each takes the request form and returns the reply's extra fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>
        /// Path -> handler. "/Section/*" answers every name in that section. An area's paths are added
        /// by its Add...Handlers, in a file of its own; throw ServerError to answer with an error.
        /// </summary>
        private Dictionary<string, Func<Form, Dictionary<string, object>>> CreateHandlers()
        {
            var handlers = new Dictionary<string, Func<Form, Dictionary<string, object>>>
            {
                ["/Version/GetVersion"] = this.GetVersion,
                ["/Version/GetMstData"] = this.GetMstData,
                ["/User/Register"] = this.Register,
                ["/User/Login"] = this.Login,
                ["/Referrer/RegisterUser"] = this.RegisterReferrer,
                ["/History/*"] = this.InsertHistory,
                ["/Takeover/InsertData"] = this.InsertTakeover,
                ["/Takeover/LoadFromUid"] = this.LoadTakeover,
                ["/Takeover/LoadFromNameAndPassword"] = this.TransferTakeover,
                ["/Takeover/CheckName"] = this.CheckTakeoverName,
                ["/Takeover/CheckPassword"] = this.CheckTakeoverPassword,
                ["/Takeover/UpdateData"] = this.UpdateTakeover,
                ["/Takeover/UpdateName"] = this.UpdateTakeover,
                ["/Takeover/UpdatePassword"] = this.UpdateTakeover,
                ["/Sale/GetSale"] = this.GetSale,
                ["/Sale/BuySale"] = this.BuySale,
            };
            this.AddAccountHandlers(handlers);
            this.AddShopHandlers(handlers);
            this.AddStudioHandlers(handlers);
            this.AddEventHandlers(handlers);
            this.AddFriendHandlers(handlers);
            return handlers;
        }

        partial void AddAccountHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers);
        partial void AddShopHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers);
        partial void AddStudioHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers);
        partial void AddEventHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers);
        partial void AddFriendHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers);

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private Dictionary<string, object> GetVersion(Form form)
        {
            return new Dictionary<string, object> { ["versionList"] = this.ReadData("versions.json") ?? new JsonArray() };
        }

        private Dictionary<string, object> GetMstData(Form form)
        {
            return new Dictionary<string, object> { ["dataList"] = this.ReadData("mst/" + form.Int("type") + ".json") ?? new JsonArray() };
        }

        private Dictionary<string, object> Register(Form form)
        {
            // A new install sends no id: the server makes it.
            string generateId = form["generateId"] ?? Guid.NewGuid().ToString("N");
            UserRecord user = this.store.Users.Find(u => u.GenerateId == generateId);
            if (user == null)
            {
                user = new UserRecord
                {
                    Id = this.store.Users.Count + 1,
                    GenerateId = generateId,
                    PublicId = NewDigits(u => u.PublicId),
                    FriendId = NewDigits(u => u.FriendId),
                    Language = form["language"],
                    Name = string.Empty,
                    AppVer = form["appVer"],
                    Model = form["model"],
                };
                this.store.Users.Add(user);
                this.Save();
            }
            return new Dictionary<string, object> { ["user"] = user };

            string NewDigits(Func<UserRecord, string> taken)
            {
                while (true)
                {
                    string digits = Random.Shared.Next(100000000).ToString("D8", CultureInfo.InvariantCulture);
                    if (!this.store.Users.Exists(u => taken(u) == digits))
                    {
                        return digits;
                    }
                }
            }
        }

        private Dictionary<string, object> Login(Form form)
        {
            string generateId = form.Required("generateId");
            UserRecord user = this.store.Users.Find(u => u.GenerateId == generateId);
            if (user == null)
            {
                throw new ServerError("user not found");
            }
            user.Language = form["language"] ?? user.Language;
            user.AppVer = form["appVer"] ?? user.AppVer;
            user.Model = form["model"] ?? user.Model;
            this.Save();
            return new Dictionary<string, object> { ["user"] = user };
        }

        /// <summary> Records the referrer; a numeric one also becomes the known user's referrerType. </summary>
        private Dictionary<string, object> RegisterReferrer(Form form)
        {
            string generateId = form["generateId"];
            this.store.Referrers.Add(new ReferrerRecord { ReferrerType = form["referrerType"], GenerateId = generateId, Time = Now() });
            UserRecord user = this.store.Users.Find(u => u.GenerateId == generateId);
            int referrerType;
            if (user != null && int.TryParse(form["referrerType"], out referrerType))
            {
                user.ReferrerType = referrerType;
            }
            this.Save();
            return null;
        }

        private Dictionary<string, object> InsertHistory(Form form)
        {
            this.store.History.Add(new HistoryRow { Path = form.Path, Fields = form.Fields, Time = Now() });
            this.Save();
            return null;
        }

        /// <summary> A new takeover record under a name not yet taken (exists when it is). </summary>
        private Dictionary<string, object> InsertTakeover(Form form)
        {
            string name = form.Required("name");
            if (this.store.Takeovers.Exists(t => t.Name == name))
            {
                return new Dictionary<string, object> { ["exists"] = true };
            }
            var takeover = new TakeoverRecord
            {
                Uid = Guid.NewGuid().ToString("N"),
                Name = name,
                Password = form.Required("password"),
                Data = form["data"],
                GenerateId = form["generateId"],
            };
            this.store.Takeovers.Add(takeover);
            this.Save();
            return new Dictionary<string, object> { ["exists"] = false, ["takeover"] = takeover };
        }

        private Dictionary<string, object> LoadTakeover(Form form)
        {
            TakeoverRecord takeover = this.store.Takeovers.Find(t => t.Uid == form["uid"]);
            return new Dictionary<string, object> { ["isUid"] = takeover != null, ["takeover"] = takeover };
        }

        /// <summary> The record of a name and password, handed to the device that asks (generateId). </summary>
        private Dictionary<string, object> TransferTakeover(Form form)
        {
            TakeoverRecord takeover = this.store.Takeovers.Find(t => t.Name == form["name"] && t.Password == form["password"]);
            if (takeover == null)
            {
                throw new ServerError("name or password is wrong");
            }
            takeover.GenerateId = form.Required("generateId");
            this.Save();
            return new Dictionary<string, object> { ["takeover"] = takeover };
        }

        private Dictionary<string, object> CheckTakeoverName(Form form)
        {
            return new Dictionary<string, object> { ["exists"] = this.store.Takeovers.Exists(t => t.Name == form["name"]) };
        }

        private Dictionary<string, object> CheckTakeoverPassword(Form form)
        {
            return new Dictionary<string, object> { ["isPassword"] = this.store.Takeovers.Exists(t => t.Uid == form["uid"] && t.Password == form["password"]) };
        }

        /// <summary>
        /// UpdateData, UpdateName and UpdatePassword of the record with this uid: a name or password
        /// change needs the current password.
        /// </summary>
        private Dictionary<string, object> UpdateTakeover(Form form)
        {
            TakeoverRecord takeover = this.store.Takeovers.Find(t => t.Uid == form["uid"]);
            if (takeover == null)
            {
                return new Dictionary<string, object> { ["isUid"] = false };
            }
            if ((form["newName"] != null || form["newPassword"] != null) && takeover.Password != form["password"])
            {
                throw new ServerError("password is wrong");
            }
            takeover.Data = form["data"] ?? takeover.Data;
            takeover.Name = form["newName"] ?? takeover.Name;
            takeover.Password = form["newPassword"] ?? takeover.Password;
            this.Save();
            return new Dictionary<string, object> { ["isUid"] = true, ["takeover"] = takeover };
        }

        /// <summary>
        /// The sale of data/sale.json ({"sale_id":n,"saleDataList":[{id,name,item,price,discount,buy_limit}]};
        /// none when absent), each offer with this user's buy_count counted from the BuySale history.
        /// </summary>
        private Dictionary<string, object> GetSale(Form form)
        {
            JsonNode sale = this.ReadData("sale.json");
            if (sale == null)
            {
                return new Dictionary<string, object> { ["sale_id"] = 0, ["saleDataList"] = new JsonArray() };
            }
            string saleId = sale["sale_id"].ToString();
            foreach (JsonNode data in sale["saleDataList"].AsArray())
            {
                data["buy_count"] = this.SaleBuyCount(form["generate_id"], saleId, data["id"].ToString());
            }
            return new Dictionary<string, object> { ["sale_id"] = sale["sale_id"], ["saleDataList"] = sale["saleDataList"] };
        }

        /// <summary> Counts one purchase of an offer, refused once its buy_limit (0: none) is reached. </summary>
        private Dictionary<string, object> BuySale(Form form)
        {
            JsonNode sale = this.ReadData("sale.json");
            if (sale == null || sale["sale_id"].ToString() != form.Required("sale_id"))
            {
                throw new ServerError("sale not held");
            }
            JsonNode data = null;
            foreach (JsonNode node in sale["saleDataList"].AsArray())
            {
                if (node["id"].ToString() == form.Required("id"))
                {
                    data = node;
                }
            }
            if (data == null)
            {
                throw new ServerError("no such offer");
            }
            int limit = (int?)data["buy_limit"] ?? 0;
            if (limit > 0 && this.SaleBuyCount(form.Required("generate_id"), form["sale_id"], form["id"]) >= limit)
            {
                throw new ServerError("buy limit reached");
            }
            return this.InsertHistory(form);
        }

        private int SaleBuyCount(string generateId, string saleId, string id)
        {
            return this.store.History.FindAll(h => h.Path == "/Sale/BuySale" && h.Fields.ContainsKey("generate_id") && h.Fields["generate_id"][0] == generateId &&
                h.Fields.ContainsKey("sale_id") && h.Fields["sale_id"][0] == saleId && h.Fields.ContainsKey("id") && h.Fields["id"][0] == id).Count;
        }
    }
}
