// The game server stand-in: what the account area remembers (feedback comments, received presents).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<FeedBackRecord> FeedBacks { get; set; } = new List<FeedBackRecord>();
        public List<ReceivedPresentRecord> ReceivedPresents { get; set; } = new List<ReceivedPresentRecord>();
    }

    public sealed class FeedBackRecord
    {
        public string GenerateId { get; set; }
        public int Type { get; set; }
        public string Comment { get; set; }
        public string AppVer { get; set; }
        public string Time { get; set; }
    }

    public sealed class ReceivedPresentRecord
    {
        public string GenerateId { get; set; }
        public int PresentId { get; set; }
        public string Time { get; set; }
    }
}
