// The game server stand-in: what it remembers of friends (profiles and houses, requests, friendships, visits, greetings, rewards received).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<ProfileRecord> Profiles { get; set; } = new List<ProfileRecord>();
        public List<FriendRecord> Friends { get; set; } = new List<FriendRecord>();
        public List<VisitRecord> Visits { get; set; } = new List<VisitRecord>();
        public List<GreetingRecord> Greetings { get; set; } = new List<GreetingRecord>();
        /// <summary> Per user: how many history rows its last ResetReward had seen (supports before it are paid). </summary>
        public Dictionary<int, int> SupportSeen { get; set; } = new Dictionary<int, int>();
    }

    /// <summary>
    /// What a user's last Save/SaveData sent: its profile and its house, the lists as SaveData
    /// writes them (records joined by ",", fields by "_").
    /// </summary>
    public sealed class ProfileRecord
    {
        public int UserId { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public int CatNo { get; set; }
        public int CatSize { get; set; }
        public int CatExp { get; set; }
        public int CatDress { get; set; }
        public string BadgeAll { get; set; }
        public int BadgeSelect { get; set; }
        public string EventBadge { get; set; }
        public string Toy { get; set; }
        public string Furniture { get; set; }
        public string Interior { get; set; }
        public string Cat { get; set; }
        public string Dress { get; set; }
        public string Time { get; set; }
    }

    /// <summary> A request from one user to another; a friendship once approved. </summary>
    public sealed class FriendRecord
    {
        public int From { get; set; }
        public int To { get; set; }
        public bool Approved { get; set; }
        public string Time { get; set; }
    }

    /// <summary> One user's look at another's house. </summary>
    public sealed class VisitRecord
    {
        public int Visitor { get; set; }
        public int Host { get; set; }
        public string Time { get; set; }
    }

    /// <summary> A greeting left in a house: its host gets the reward once (Received). </summary>
    public sealed class GreetingRecord
    {
        public int From { get; set; }
        public int To { get; set; }
        public string Time { get; set; }
        public bool Received { get; set; }
    }
}
