// The game server stand-in: the Friend paths (friend list, requests, search, recommendations, visits, greetings, rewards)
// and Save/SaveData, the profile and house they show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary> Friends one user may have. </summary>
        private const int MaxFriend = 30;

        /// <summary> Visitors shown as cats in the house. </summary>
        private const int VisitorDisp = 3;

        /// <summary> Coins for the first greeting of the day in a friend's house. </summary>
        private const int GreetingCoin = 50;

        /// <summary> Pad points its host gets for each greeting. </summary>
        private const int GreetPadPoint = 1;

        /// <summary> Coins and heart shards a user gets each time a friend takes its cat to a contest. </summary>
        private const int SupportCoin = 100;
        private const int SupportHeartShard = 1;

        /// <summary> BuyManager.Category.SelectAttendant: the history row of a contest started with a partner's cat. </summary>
        private const string SelectAttendantCategory = "1003";

        partial void AddFriendHandlers(Dictionary<string, Func<Form, Dictionary<string, object>>> handlers)
        {
            handlers["/Save/SaveData"] = this.SaveProfile;
            handlers["/Friend/GetFriendList"] = this.GetFriendList;
            handlers["/Friend/ProcessCancel"] = this.ProcessCancel;
            handlers["/Friend/ProcessRejection"] = this.ProcessRejection;
            handlers["/Friend/ProcessApproval"] = this.ProcessApproval;
            handlers["/Friend/ReleaseFriend"] = this.ReleaseFriend;
            handlers["/Friend/SendRequest"] = this.SendRequest;
            handlers["/Friend/GetHouseData"] = this.GetHouseData;
            handlers["/Friend/SetGreeting"] = this.SetGreeting;
            handlers["/Friend/SearchFriend"] = this.SearchFriend;
            handlers["/Friend/GetRecommend"] = this.GetRecommend;
            handlers["/Friend/CheckFriendReward"] = this.CheckFriendReward;
            handlers["/Friend/ResetReward"] = this.ResetReward;
        }

        /// <summary> The user of the request's generate_id. </summary>
        private UserRecord FriendUser(Form form)
        {
            string generateId = form.Required("generate_id");
            UserRecord user = this.store.Users.Find(u => u.GenerateId == generateId);
            if (user == null)
            {
                throw new ServerError("user not found");
            }
            return user;
        }

        /// <summary> The other user of the request's user_id. </summary>
        private UserRecord OtherUser(Form form)
        {
            int userId = form.Int("user_id");
            UserRecord user = this.store.Users.Find(u => u.Id == userId);
            if (user == null)
            {
                throw new ServerError("no such user");
            }
            return user;
        }

        private FriendRecord FindFriend(int a, int b)
        {
            return this.store.Friends.Find(f => (f.From == a && f.To == b) || (f.From == b && f.To == a));
        }

        private bool IsFriend(int a, int b)
        {
            FriendRecord record = this.FindFriend(a, b);
            return record != null && record.Approved;
        }

        private int FriendCount(int userId)
        {
            return this.FriendIds(userId).Count();
        }

        /// <summary> The users the user is friends with. </summary>
        private IEnumerable<int> FriendIds(int userId)
        {
            return this.store.Friends.Where(f => f.Approved && (f.From == userId || f.To == userId)).Select(f => f.From == userId ? f.To : f.From);
        }

        /// <summary> Keeps the profile and house the user sent (SaveData.SendSaveData). </summary>
        private Dictionary<string, object> SaveProfile(Form form)
        {
            UserRecord user = this.FriendUser(form);
            this.store.Profiles.RemoveAll(p => p.UserId == user.Id);
            this.store.Profiles.Add(new ProfileRecord
            {
                UserId = user.Id,
                Name = form["name"] ?? string.Empty,
                Comment = form["comment"] ?? string.Empty,
                CatNo = form.Int("cat_no"),
                CatSize = form.Int("cat_size"),
                CatExp = form.Int("cat_exp"),
                CatDress = form.Int("cat_dress"),
                BadgeAll = form["badge_all"] ?? string.Empty,
                BadgeSelect = form.Int("badge_select"),
                EventBadge = form["event_badge"] ?? string.Empty,
                Toy = form["toy"] ?? string.Empty,
                Furniture = form["furniture"] ?? string.Empty,
                Interior = form["interior"] ?? string.Empty,
                Cat = form["cat"] ?? string.Empty,
                Dress = form["dress"] ?? string.Empty,
                Time = Now(),
            });
            this.Save();
            return null;
        }

        /// <summary> The profile a user last sent, or a blank one (the account's name, the starter cat) before it has. </summary>
        private ProfileRecord ProfileOf(int userId)
        {
            return this.store.Profiles.Find(p => p.UserId == userId) ?? new ProfileRecord
            {
                UserId = userId,
                Name = this.store.Users.Find(u => u.Id == userId)?.Name ?? string.Empty,
                Comment = string.Empty,
                CatNo = 1,
                BadgeAll = string.Empty,
                EventBadge = string.Empty,
                Toy = string.Empty,
                Furniture = string.Empty,
                Interior = string.Empty,
                Cat = string.Empty,
                Dress = string.Empty,
            };
        }

        /// <summary>
        /// The records of a list as SaveData writes it, each an object of the field names (in the
        /// order UserDataBase.ConvertToString writes them; a cat's name may hold "_").
        /// </summary>
        private static List<Dictionary<string, object>> Records(string text, params string[] names)
        {
            var records = new List<Dictionary<string, object>>();
            foreach (string line in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                List<string> fields = line.Split('_').ToList();
                int nameAt = Array.IndexOf(names, "name");
                while (nameAt >= 0 && fields.Count > names.Length)
                {
                    fields[nameAt] += "_" + fields[nameAt + 1];
                    fields.RemoveAt(nameAt + 1);
                }
                var record = new Dictionary<string, object>();
                for (int i = 0; i < names.Length && i < fields.Count; i++)
                {
                    int number;
                    record[names[i]] = names[i] != "name" && int.TryParse(fields[i], out number) ? number : (object)fields[i];
                }
                records.Add(record);
            }
            return records;
        }

        private static readonly string[] BuildingFields = { "itemNo", "identity", "useFlag", "x", "y", "r", "charm", "favorite", "typeSort", "value1", "value2" };

        /// <summary> The last time a user did anything with friends (its saves, requests, visits, greetings). </summary>
        private string LastSeen(int userId)
        {
            var times = new List<string>();
            times.AddRange(this.store.Profiles.Where(p => p.UserId == userId).Select(p => p.Time));
            times.AddRange(this.store.Friends.Where(f => f.From == userId).Select(f => f.Time));
            times.AddRange(this.store.Visits.Where(v => v.Visitor == userId).Select(v => v.Time));
            times.AddRange(this.store.Greetings.Where(g => g.From == userId).Select(g => g.Time));
            return times.Count > 0 ? times.Max() : Now();
        }

        /// <summary> A user as FriendWindow.TblUserProfileDto reads it, seen by viewer. </summary>
        private Dictionary<string, object> Profile(UserRecord user, int viewer)
        {
            ProfileRecord profile = this.ProfileOf(user.Id);
            return new Dictionary<string, object>
            {
                ["user_id"] = user.Id,
                ["name"] = profile.Name,
                ["cat_no"] = profile.CatNo,
                ["cat_size"] = profile.CatSize,
                ["cat_exp"] = profile.CatExp,
                ["cat_dress"] = profile.CatDress,
                ["badge_all"] = profile.BadgeAll,
                ["badge_select"] = profile.BadgeSelect,
                ["comment"] = profile.Comment,
                ["event_badge"] = profile.EventBadge,
                ["update_datetime"] = this.LastSeen(user.Id),
                ["isFriend"] = this.IsFriend(user.Id, viewer),
            };
        }

        private List<Dictionary<string, object>> Profiles(IEnumerable<int> userIds, int viewer)
        {
            return userIds.Select(id => this.store.Users.Find(u => u.Id == id)).Where(u => u != null).Select(u => this.Profile(u, viewer)).ToList();
        }

        /// <summary>
        /// The user's lists: friends, requests it sent, requests it got, and the visitors of the
        /// last day (latest first, each once); value_1 is the caller's result code.
        /// </summary>
        private Dictionary<string, object> FriendInfo(UserRecord user, int value1)
        {
            int me = user.Id;
            string since = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            List<int> visitors = this.store.Visits.Where(v => v.Host == me && v.Visitor != me && string.CompareOrdinal(v.Time, since) >= 0)
                .OrderByDescending(v => v.Time).Select(v => v.Visitor).Distinct().ToList();
            return new Dictionary<string, object>
            {
                ["friendList"] = this.Profiles(this.FriendIds(me), me),
                ["requestList"] = this.Profiles(this.store.Friends.Where(f => !f.Approved && f.From == me).Select(f => f.To), me),
                ["unapprovedList"] = this.Profiles(this.store.Friends.Where(f => !f.Approved && f.To == me).Select(f => f.From), me),
                ["visitorList"] = this.Profiles(visitors, me),
                ["visitorCatList"] = this.Profiles(visitors, me),
                ["max_friend"] = MaxFriend,
                ["visitor_disp"] = VisitorDisp,
                ["value_1"] = value1,
            };
        }

        private Dictionary<string, object> GetFriendList(Form form)
        {
            return this.FriendInfo(this.FriendUser(form), 0);
        }

        /// <summary> The ids of a user_id field: one id or several joined by commas. </summary>
        private static List<int> UserIds(Form form)
        {
            var ids = new List<int>();
            foreach (string part in form.Required("user_id").Split(','))
            {
                int id;
                if (int.TryParse(part, out id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary> Withdraws the user's own pending requests to each user_id. </summary>
        private Dictionary<string, object> ProcessCancel(Form form)
        {
            UserRecord user = this.FriendUser(form);
            List<int> ids = UserIds(form);
            this.store.Friends.RemoveAll(f => !f.Approved && f.From == user.Id && ids.Contains(f.To));
            this.Save();
            return this.FriendInfo(user, 0);
        }

        /// <summary> Turns down the pending requests from each user_id. </summary>
        private Dictionary<string, object> ProcessRejection(Form form)
        {
            UserRecord user = this.FriendUser(form);
            List<int> ids = UserIds(form);
            this.store.Friends.RemoveAll(f => !f.Approved && f.To == user.Id && ids.Contains(f.From));
            this.Save();
            return this.FriendInfo(user, 0);
        }

        /// <summary>
        /// Approves the request from user_id. value_1: 1 either side has MaxFriend friends (the
        /// request stays), 2 the two are friends already (the request is dropped), 3 the request is
        /// gone (withdrawn), 0 now friends.
        /// </summary>
        private Dictionary<string, object> ProcessApproval(Form form)
        {
            UserRecord user = this.FriendUser(form);
            UserRecord other = this.OtherUser(form);
            FriendRecord record = this.FindFriend(user.Id, other.Id);
            if (record == null || (!record.Approved && record.From != other.Id))
            {
                return this.FriendInfo(user, 3);
            }
            if (record.Approved)
            {
                return this.FriendInfo(user, 2);
            }
            if (this.FriendCount(user.Id) >= MaxFriend || this.FriendCount(other.Id) >= MaxFriend)
            {
                return this.FriendInfo(user, 1);
            }
            record.Approved = true;
            this.Save();
            return this.FriendInfo(user, 0);
        }

        private Dictionary<string, object> ReleaseFriend(Form form)
        {
            UserRecord user = this.FriendUser(form);
            UserRecord other = this.OtherUser(form);
            this.store.Friends.RemoveAll(f => f.Approved && ((f.From == user.Id && f.To == other.Id) || (f.From == other.Id && f.To == user.Id)));
            this.Save();
            return this.FriendInfo(user, 0);
        }

        /// <summary> A request to user_id, unless the two are friends or a request stands either way. </summary>
        private Dictionary<string, object> SendRequest(Form form)
        {
            UserRecord user = this.FriendUser(form);
            UserRecord other = this.OtherUser(form);
            if (other.Id != user.Id && this.FindFriend(user.Id, other.Id) == null)
            {
                this.store.Friends.Add(new FriendRecord { From = user.Id, To = other.Id, Time = Now() });
                this.Save();
            }
            return this.FriendInfo(user, 0);
        }

        /// <summary>
        /// The user of search_code (a friend id). value_1: 1 no such user, 2 the user's own code,
        /// 3 already friends, 4 a request stands either way, 0 found (friendList[0]).
        /// </summary>
        private Dictionary<string, object> SearchFriend(Form form)
        {
            UserRecord user = this.FriendUser(form);
            string code = form["search_code"];
            UserRecord found = this.store.Users.Find(u => u.FriendId == code);
            int value1 = 0;
            if (found == null)
            {
                value1 = 1;
            }
            else if (found.Id == user.Id)
            {
                value1 = 2;
            }
            else if (this.IsFriend(user.Id, found.Id))
            {
                value1 = 3;
            }
            else if (this.FindFriend(user.Id, found.Id) != null)
            {
                value1 = 4;
            }
            Dictionary<string, object> reply = this.FriendInfo(user, value1);
            reply["friendList"] = value1 == 0 ? this.Profiles(new[] { found.Id }, user.Id) : new List<Dictionary<string, object>>();
            return reply;
        }

        /// <summary> Up to ten users with no friendship or request with this one, the latest seen first. </summary>
        private Dictionary<string, object> GetRecommend(Form form)
        {
            UserRecord user = this.FriendUser(form);
            List<int> ids = this.store.Users.Where(u => u.Id != user.Id && this.FindFriend(user.Id, u.Id) == null)
                .OrderByDescending(u => this.LastSeen(u.Id)).Take(10).Select(u => u.Id).ToList();
            Dictionary<string, object> reply = this.FriendInfo(user, 0);
            reply["friendList"] = this.Profiles(ids, user.Id);
            return reply;
        }

        private bool GreetedToday(int from, int to)
        {
            string today = Today();
            return this.store.Greetings.Exists(g => g.From == from && g.To == to && g.Time.StartsWith(today, StringComparison.Ordinal));
        }

        /// <summary>
        /// The house of user_id as FriendWindow.HouseJson reads it, and the visit recorded.
        /// greeting: -1 greeted today, else the coins a greeting gives (0 when not friends). status:
        /// 1 friends, 2 requested by the visitor, 3 a request to approve, 4 may request.
        /// </summary>
        private Dictionary<string, object> GetHouseData(Form form)
        {
            UserRecord user = this.FriendUser(form);
            UserRecord host = this.OtherUser(form);
            FriendRecord record = this.FindFriend(user.Id, host.Id);
            int status = record == null ? 4 : record.Approved ? 1 : record.From == user.Id ? 2 : 3;
            if (host.Id == user.Id)
            {
                status = 0;
            }
            this.store.Visits.Add(new VisitRecord { Visitor = user.Id, Host = host.Id, Time = Now() });
            this.Save();
            ProfileRecord house = this.ProfileOf(host.Id);
            return new Dictionary<string, object>
            {
                ["name"] = house.Name,
                ["comment"] = house.Comment,
                ["toyList"] = Records(house.Toy, BuildingFields),
                ["furnitureList"] = Records(house.Furniture, BuildingFields),
                ["interiorList"] = Records(house.Interior, BuildingFields),
                ["catList"] = Records(house.Cat, "catNo", "identity", "name", "useFlag", "stroke", "charm", "size", "mix", "wait", "effectId", "effectIdentity", "typeSort", "value1", "value2"),
                ["dressList"] = Records(house.Dress, "itemNo", "identity", "useFlag", "catNo", "catIdentity", "typeSort", "value1", "value2"),
                ["greeting"] = this.GreetedToday(user.Id, host.Id) ? -1 : status == 1 ? GreetingCoin : 0,
                ["status"] = status,
            };
        }

        /// <summary> A greeting to user_id, once a day; value_1 is the coins it gives the greeter. </summary>
        private Dictionary<string, object> SetGreeting(Form form)
        {
            UserRecord user = this.FriendUser(form);
            UserRecord host = this.OtherUser(form);
            int coin = 0;
            if (!this.GreetedToday(user.Id, host.Id))
            {
                coin = this.IsFriend(user.Id, host.Id) ? GreetingCoin : 0;
                this.store.Greetings.Add(new GreetingRecord { From = user.Id, To = host.Id, Time = Now() });
                this.Save();
            }
            return this.FriendInfo(user, coin);
        }

        /// <summary> The history rows, from index start, of contests started with this user's cat. </summary>
        private List<HistoryRow> Supports(int userId, int start)
        {
            string id = userId.ToString(CultureInfo.InvariantCulture);
            return this.store.History.Skip(start).Where(h => h.Path == "/History/InsertHstItem" &&
                h.Fields.ContainsKey("item_category") && h.Fields["item_category"][0] == SelectAttendantCategory &&
                h.Fields.ContainsKey("item_id") && h.Fields["item_id"][0] == id).ToList();
        }

        private string UserName(string generateId)
        {
            UserRecord user = this.store.Users.Find(u => u.GenerateId == generateId);
            return user == null ? string.Empty : this.ProfileOf(user.Id).Name;
        }

        /// <summary>
        /// What the user has not yet received: support (friends' contests with its cat: coins, heart
        /// shards) and greet (greetings in its house: pad points), each naming the latest giver and
        /// the count.
        /// </summary>
        private Dictionary<string, object> CheckFriendReward(Form form)
        {
            UserRecord user = this.FriendUser(form);
            int seen;
            this.store.SupportSeen.TryGetValue(user.Id, out seen);
            List<HistoryRow> supports = this.Supports(user.Id, seen);
            List<GreetingRecord> greetings = this.store.Greetings.Where(g => g.To == user.Id && !g.Received).ToList();

            var support = new Dictionary<string, object>
            {
                ["isReward"] = supports.Count > 0,
                ["userName"] = supports.Count > 0 ? this.UserName(supports[supports.Count - 1].Fields["generate_id"][0]) : string.Empty,
                ["userNum"] = supports.Count,
                ["valueList"] = new List<int> { supports.Count * SupportCoin, supports.Count * SupportHeartShard },
            };
            UserRecord greeter = greetings.Count > 0 ? this.store.Users.Find(u => u.Id == greetings[greetings.Count - 1].From) : null;
            var greet = new Dictionary<string, object>
            {
                ["isReward"] = greetings.Count > 0,
                ["userName"] = greeter == null ? string.Empty : this.ProfileOf(greeter.Id).Name,
                ["userNum"] = greetings.Count,
                ["valueList"] = new List<int> { greetings.Count * GreetPadPoint },
            };
            return new Dictionary<string, object>
            {
                ["isReward"] = supports.Count > 0 || greetings.Count > 0,
                ["support"] = support,
                ["greet"] = greet,
            };
        }

        /// <summary> Marks everything CheckFriendReward showed as received. </summary>
        private Dictionary<string, object> ResetReward(Form form)
        {
            UserRecord user = this.FriendUser(form);
            this.store.SupportSeen[user.Id] = this.store.History.Count;
            foreach (GreetingRecord greeting in this.store.Greetings.Where(g => g.To == user.Id))
            {
                greeting.Received = true;
            }
            this.Save();
            return null;
        }
    }
}
