// The game server stand-in: the account area's paths (general settings, campaigns, feedback, presents).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Server
    {
        partial void AddAccountHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers)
        {
            handlers["/General/GetGeneralList"] = this.GetGeneralList;
            handlers["/Incentive/GetIncentiveList"] = this.GetIncentiveList;
            handlers["/FeedBack/Send"] = this.SendFeedBack;
            handlers["/Present/LoadPresentList"] = this.LoadPresentList;
            handlers["/Present/LoadPresentHistoryList"] = this.LoadPresentHistoryList;
            handlers["/Present/GetPresent"] = this.GetPresent;
        }

        /// <summary> The rows of data/account/general.json (GeneralDto: id, int1..5, string1..5). </summary>
        private Dictionary<string, object> GetGeneralList(Form form)
        {
            return new Dictionary<string, object> { ["generalList"] = this.ReadData("account/general.json") ?? new JsonArray() };
        }

        /// <summary> The campaigns of data/account/incentive.json (IncentiveDto: id, spot, title, message, textOk, textNg, url). </summary>
        private Dictionary<string, object> GetIncentiveList(Form form)
        {
            return new Dictionary<string, object> { ["incentiveList"] = this.ReadData("account/incentive.json") ?? new JsonArray() };
        }

        /// <summary> Keeps a comment sent from the rate dialog. </summary>
        private Dictionary<string, object> SendFeedBack(Form form)
        {
            this.store.FeedBacks.Add(new FeedBackRecord
            {
                GenerateId = form["generate_id"],
                Type = form.Int("type"),
                Comment = form.Required("comment"),
                AppVer = form["app_ver"],
                Time = Now(),
            });
            this.Save();
            return new Dictionary<string, object> { ["result"] = 1 };
        }

        /// <summary> The presents of data/account/presents.json this user has not received yet. </summary>
        private Dictionary<string, object> LoadPresentList(Form form)
        {
            string generateId = form.Required("generateId");
            return new Dictionary<string, object> { ["presentList"] = this.Presents(p => !this.Received(generateId, p)) };
        }

        /// <summary> The presents this user has received. </summary>
        private Dictionary<string, object> LoadPresentHistoryList(Form form)
        {
            string generateId = form.Required("generateId");
            return new Dictionary<string, object> { ["presentList"] = this.Presents(p => this.Received(generateId, p)) };
        }

        /// <summary> Receives each present asked (presentId, repeated); one not offered or already received is refused. </summary>
        private Dictionary<string, object> GetPresent(Form form)
        {
            string generateId = form.Required("generateId");
            List<string> ids = form.All("presentId");
            foreach (string id in ids)
            {
                if (this.Presents(p => p["id"].ToString() == id && !this.Received(generateId, p)).Count == 0)
                {
                    throw new ServerError("no present " + id);
                }
            }
            foreach (string id in ids)
            {
                this.store.ReceivedPresents.Add(new ReceivedPresentRecord { GenerateId = generateId, PresentId = int.Parse(id), Time = Now() });
            }
            this.Save();
            return null;
        }

        private JsonArray Presents(Func<JsonNode, bool> match)
        {
            var list = new JsonArray();
            foreach (JsonNode present in (this.ReadData("account/presents.json") ?? new JsonArray()).AsArray())
            {
                if (match(present))
                {
                    list.Add(present.DeepClone());
                }
            }
            return list;
        }

        private bool Received(string generateId, JsonNode present)
        {
            return this.store.ReceivedPresents.Exists(r => r.GenerateId == generateId && r.PresentId.ToString() == present["id"].ToString());
        }
    }
}
