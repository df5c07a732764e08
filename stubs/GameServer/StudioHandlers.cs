// The game server stand-in: the limited-time cat offer and its purchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Server
    {
        partial void AddStudioHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers)
        {
            handlers["/User/GetLimitedCat"] = this.GetLimitedCat;
            handlers["/User/BuyLimitedCat"] = this.BuyLimitedCat;
        }

        /// <summary>
        /// The offer of data/studio.json's "limitedCat" ({id, android, ios, cat_no, price, finish_datetime});
        /// isNone when there is none, it has ended, or this user bought it.
        /// </summary>
        private Dictionary<string, object> GetLimitedCat(Form form)
        {
            JsonNode offer = this.LimitedCatOffer();
            bool isNone = offer == null || this.store.LimitedCatPurchases.Exists(p => p.GenerateId == form["generate_id"] && p.MstId == (int)offer["id"]);
            return new Dictionary<string, object>
            {
                ["isNone"] = isNone,
                ["mstLimitedCat"] = offer ?? new JsonObject { ["id"] = 0, ["cat_no"] = 0, ["price"] = 0, ["finish_datetime"] = Now() },
            };
        }

        /// <summary> Records the purchase; refused for an offer not held now or already bought. </summary>
        private Dictionary<string, object> BuyLimitedCat(Form form)
        {
            string generateId = form.Required("generate_id");
            int mstId = form.Int("mst_id");
            JsonNode offer = this.LimitedCatOffer();
            if (offer == null || (int)offer["id"] != mstId)
            {
                throw new ServerError("offer not held");
            }
            if (this.store.LimitedCatPurchases.Exists(p => p.GenerateId == generateId && p.MstId == mstId))
            {
                throw new ServerError("already bought");
            }
            this.store.LimitedCatPurchases.Add(new LimitedCatPurchase { GenerateId = generateId, MstId = mstId, Time = Now() });
            this.Save();
            return new Dictionary<string, object>();
        }

        private JsonNode LimitedCatOffer()
        {
            JsonNode offer = this.ReadData("studio.json")?["limitedCat"];
            if (offer == null || DateTime.Parse((string)offer["finish_datetime"], CultureInfo.InvariantCulture) <= DateTime.Now)
            {
                return null;
            }
            return offer.DeepClone();
        }
    }
}
