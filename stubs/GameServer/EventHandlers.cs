// The game server stand-in: the event (its master from data/event.json, each user's points, rewards,
// stages and boost in the store) and the contest partner (Friend/GetAttendant, Friend/SelectAttendant).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary> Event points for a cleared stage, per rank (star). </summary>
        private const int EventPointPerRank = 100;

        /// <summary> How long a bought boost (BuyManager.Category.EventBoost) lasts. </summary>
        private const int EventBoostMinutes = 30;

        /// <summary> BuyManager.Category.EventBoost as sent in item_category. </summary>
        private const int EventBoostCategory = 25;

        partial void AddEventHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers)
        {
            handlers["/Event/GetEvent"] = this.GetEvent;
            handlers["/Event/GetRanking"] = this.GetEventRanking;
            handlers["/Event/ReceivePointReward"] = this.ReceivePointReward;
            handlers["/Event/ReceiveRankingReward"] = this.ReceiveRankingReward;
            handlers["/Event/ClearStage"] = this.ClearEventStage;
            handlers["/Friend/GetAttendant"] = this.GetAttendant;
            handlers["/Friend/SelectAttendant"] = this.SelectAttendant;

            // A boost bought with diamonds is reported only as a purchase: it starts the user's boost.
            handlers["/History/InsertHstItem"] = form =>
            {
                Dictionary<string, object> reply = this.InsertHistory(form);
                this.StartEventBoost(form);
                return reply;
            };
        }

        /// <summary> Where the event stands: 0 held, 1 (NoOpen) before its start or after its close, 2 finished. </summary>
        private static int EventPhase(JsonNode mstEvent)
        {
            DateTime now = DateTime.Now;
            if (now < EventTime(mstEvent, "start_datetime") || now >= EventTime(mstEvent, "close_datetime"))
            {
                return 1;
            }
            return now >= EventTime(mstEvent, "finish_datetime") ? 2 : 0;
        }

        private static DateTime EventTime(JsonNode mstEvent, string key)
        {
            return DateTime.ParseExact(mstEvent[key].ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary> The held event of data/event.json, or null when there is none. </summary>
        private JsonNode ReadEvent()
        {
            return this.ReadData("event.json");
        }

        private EventUserRecord EventUser(JsonNode eventData, string generateId, bool create)
        {
            int eventId = (int)eventData["mstEvent"]["id"];
            EventUserRecord record = this.store.EventUsers.Find(e => e.EventId == eventId && e.GenerateId == generateId);
            if (record == null)
            {
                record = new EventUserRecord { EventId = eventId, GenerateId = generateId, BoostDatetime = Now() };
                if (create)
                {
                    this.store.EventUsers.Add(record);
                }
            }
            return record;
        }

        /// <summary> 1 plus the users of this event with more points; 0 without points. </summary>
        private int EventRank(EventUserRecord record)
        {
            if (record.Point <= 0)
            {
                return 0;
            }
            return 1 + this.store.EventUsers.Count(e => e.EventId == record.EventId && e.Point > record.Point);
        }

        /// <summary> ranking_reward: 0 to receive, 1 received, 2 none (no points). </summary>
        private static int RankingRewardState(EventUserRecord record)
        {
            return record.RankingReceived ? 1 : (record.Point <= 0 ? 2 : 0);
        }

        /// <summary> The EventJson fields: the event's master, this user's part and valueList. </summary>
        private Dictionary<string, object> EventReply(JsonNode eventData, EventUserRecord record, List<int> valueList)
        {
            return new Dictionary<string, object>
            {
                ["mstEvent"] = eventData["mstEvent"],
                ["stageList"] = eventData["stageList"],
                ["rewardList"] = eventData["rewardList"],
                ["versionList"] = eventData["versionList"] ?? new JsonArray(),
                ["userEvent"] = new Dictionary<string, object>
                {
                    ["user_id"] = this.store.Users.Find(u => u.GenerateId == record.GenerateId)?.Id ?? 0,
                    ["point"] = record.Point,
                    ["get_info"] = record.GetInfo,
                    ["stage"] = record.Stage,
                    ["boost_type"] = record.BoostType,
                    ["boost_datetime"] = record.BoostDatetime,
                    ["ranking_reward"] = RankingRewardState(record),
                    ["rank"] = this.EventRank(record),
                },
                ["valueList"] = valueList,
            };
        }

        private Dictionary<string, object> GetEvent(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null)
            {
                return null;
            }
            EventUserRecord record = this.EventUser(eventData, form.Required("generate_id"), false);
            return this.EventReply(eventData, record, new List<int> { EventPhase(eventData["mstEvent"]) });
        }

        /// <summary> The top 100 of the event by points, and the asking user's rank. </summary>
        private Dictionary<string, object> GetEventRanking(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null || eventData["mstEvent"]["id"].ToString() != form.Required("event_id"))
            {
                throw new ServerError("event not held");
            }
            EventUserRecord record = this.EventUser(eventData, form.Required("generate_id"), false);
            var rankingList = new List<Dictionary<string, object>>();
            foreach (EventUserRecord entry in this.store.EventUsers.Where(e => e.EventId == record.EventId && e.Point > 0).OrderByDescending(e => e.Point).Take(100))
            {
                UserRecord user = this.store.Users.Find(u => u.GenerateId == entry.GenerateId);
                Dictionary<string, object> row = user != null ? this.Profile(user, 0) : new Dictionary<string, object> { ["user_id"] = 0 };
                row["point"] = entry.Point;
                rankingList.Add(row);
            }
            return new Dictionary<string, object> { ["rankingList"] = rankingList, ["rank"] = this.EventRank(record) };
        }

        /// <summary>
        /// Point rewards (type 1) whose points are reached and stage rewards (type 3) whose count of
        /// cleared stages is reached, each once, while the event is held or finished.
        /// </summary>
        private Dictionary<string, object> ReceivePointReward(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null || EventPhase(eventData["mstEvent"]) == 1)
            {
                throw new ServerError("event not held");
            }
            EventUserRecord record = this.EventUser(eventData, form.Required("generate_id"), true);
            var received = new List<string>();
            foreach (string id in form.Required("reward_id").Split(','))
            {
                JsonNode reward = eventData["rewardList"].AsArray().FirstOrDefault(r => r["id"].ToString() == id);
                int type = reward == null ? 0 : (int)reward["type"];
                int reached = type == 1 ? record.Point : (type == 3 ? record.Stage.Length : -1);
                if (reward == null || reached < (int)reward["value"] || ReceiveCount(record, id) > 0 || received.Contains(id))
                {
                    throw new ServerError("reward " + id + " cannot be received");
                }
                received.Add(id);
            }
            foreach (string id in received)
            {
                record.GetInfo += (record.GetInfo.Length > 0 ? "," : string.Empty) + id + "_1";
            }
            this.Save();
            return this.EventReply(eventData, record, new List<int> { EventPhase(eventData["mstEvent"]) });
        }

        private static int ReceiveCount(EventUserRecord record, string id)
        {
            foreach (string pair in record.GetInfo.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('_');
                if (parts[0] == id)
                {
                    return int.Parse(parts[1], CultureInfo.InvariantCulture);
                }
            }
            return 0;
        }

        /// <summary>
        /// The ranking reward, once, from the reward time until the close: the bracket (type 2) that
        /// holds the user's rank, or 0 (EventMasterId.NotRanking) when none does.
        /// </summary>
        private Dictionary<string, object> ReceiveRankingReward(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null || eventData["mstEvent"]["id"].ToString() != form.Required("event_id"))
            {
                throw new ServerError("event not held");
            }
            EventUserRecord record = this.EventUser(eventData, form.Required("generate_id"), true);
            if (DateTime.Now < EventTime(eventData["mstEvent"], "reward_datetime") || EventPhase(eventData["mstEvent"]) != 2 || RankingRewardState(record) != 0)
            {
                throw new ServerError("no ranking reward to receive");
            }
            int rank = this.EventRank(record);
            int lower = 1;
            string bracket = "0";
            foreach (JsonNode reward in eventData["rewardList"].AsArray().Where(r => (int)r["type"] == 2).OrderBy(r => (int)r["value"]))
            {
                if (lower <= rank && rank <= (int)reward["value"])
                {
                    bracket = reward["id"].ToString();
                    break;
                }
                lower = (int)reward["value"] + 1;
            }
            if (form.Required("reward_id") != bracket)
            {
                throw new ServerError("reward " + form["reward_id"] + " is not this rank's");
            }
            record.RankingReceived = true;
            this.Save();
            return this.EventReply(eventData, record, new List<int> { EventPhase(eventData["mstEvent"]) });
        }

        /// <summary>
        /// A cleared stage (stage_id: its number in the event, up to one past the last cleared) with
        /// rank stars: EventPointPerRank points a star, doubled while a boost runs. valueList holds
        /// phase, stage, points added, boost, points before, points after, ranking reward.
        /// </summary>
        private Dictionary<string, object> ClearEventStage(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null)
            {
                throw new ServerError("event not held");
            }
            EventUserRecord record = this.EventUser(eventData, form.Required("generate_id"), true);
            int phase = EventPhase(eventData["mstEvent"]);
            int stage = form.Int("stage_id");
            int rank = form.Int("rank");
            int before = record.Point;
            if (phase != 0)
            {
                return this.EventReply(eventData, record, new List<int> { phase, stage, 0, 0, before, before, RankingRewardState(record) });
            }
            if (stage < 1 || stage > record.Stage.Length + 1 || stage > eventData["stageList"].AsArray().Count || rank < 1 || rank > 3)
            {
                throw new ServerError("stage " + stage + " cannot be cleared");
            }
            if (stage > record.Stage.Length)
            {
                record.Stage += rank.ToString(CultureInfo.InvariantCulture);
            }
            else if (record.Stage[stage - 1] - '0' < rank)
            {
                record.Stage = record.Stage.Substring(0, stage - 1) + rank + record.Stage.Substring(stage);
            }
            bool boost = record.BoostType > 0 && DateTime.Now < DateTime.ParseExact(record.BoostDatetime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            int add = rank * EventPointPerRank * (boost ? 2 : 1);
            record.Point += add;
            this.Save();
            return this.EventReply(eventData, record, new List<int> { phase, stage, add, boost ? 1 : 0, before, record.Point, RankingRewardState(record) });
        }

        /// <summary> A purchase of BuyManager.Category.EventBoost starts that boost (its item id) for EventBoostMinutes. </summary>
        private void StartEventBoost(Form form)
        {
            JsonNode eventData = this.ReadEvent();
            if (eventData == null || form["item_category"] != EventBoostCategory.ToString(CultureInfo.InvariantCulture) || form["generate_id"] == null)
            {
                return;
            }
            EventUserRecord record = this.EventUser(eventData, form["generate_id"], true);
            record.BoostType = form.Int("item_id");
            record.BoostDatetime = DateTime.Now.AddMinutes(EventBoostMinutes).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            this.Save();
        }

        /// <summary>
        /// Partners for a contest: the user's friends, and the other users as requestList (value_1
        /// 1: a partner can be chosen), as the friend list shows them.
        /// </summary>
        private Dictionary<string, object> GetAttendant(Form form)
        {
            UserRecord me = this.FriendUser(form);
            List<int> friends = this.FriendIds(me.Id).ToList();
            return new Dictionary<string, object>
            {
                ["friendList"] = this.Profiles(friends, me.Id),
                ["requestList"] = this.Profiles(this.store.Users.Where(u => u.Id != me.Id && !friends.Contains(u.Id)).Select(u => u.Id).Take(10), me.Id),
                ["value_1"] = 1,
            };
        }

        /// <summary> Records the partner chosen for a contest; the partner must be a known user. </summary>
        private Dictionary<string, object> SelectAttendant(Form form)
        {
            int userId = form.Int("user_id");
            if (!this.store.Users.Exists(u => u.Id == userId))
            {
                throw new ServerError("no such user");
            }
            this.store.Attendants.Add(new AttendantRecord { GenerateId = form.Required("generate_id"), UserId = userId, Time = Now() });
            this.Save();
            return null;
        }
    }
}
