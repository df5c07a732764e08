// The game server stand-in: what it remembers of friends (requests, friendships, visits, greetings, rewards received).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<FriendRecord> Friends { get; set; } = new List<FriendRecord>();
        public List<VisitRecord> Visits { get; set; } = new List<VisitRecord>();
        public List<GreetingRecord> Greetings { get; set; } = new List<GreetingRecord>();
        /// <summary> Per user: how many history rows its last ResetReward had seen (supports before it are paid). </summary>
        public Dictionary<int, int> SupportSeen { get; set; } = new Dictionary<int, int>();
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
