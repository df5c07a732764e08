// The game server stand-in: what the shops remember (purchases whose receipts were accepted, gacha draws, login bonus, news).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<PurchaseRecord> Purchases { get; set; } = new List<PurchaseRecord>();
        public List<LoginBonusRecord> LoginBonuses { get; set; } = new List<LoginBonusRecord>();
        public List<NewsRecord> News { get; set; } = new List<NewsRecord>();
        public List<GachaRecord> Gachas { get; set; } = new List<GachaRecord>();
    }

    /// <summary> A store transaction the receipt check accepted; each is credited once. </summary>
    public sealed class PurchaseRecord
    {
        public string GenerateId { get; set; }
        public string ProductId { get; set; }
        public string TransactionId { get; set; }
        public string Time { get; set; }
    }

    /// <summary> How many days of a login bonus (mst 13 row) a user received, and the last day. </summary>
    public sealed class LoginBonusRecord
    {
        public string GenerateId { get; set; }
        public int Id { get; set; }
        public int Count { get; set; }
        public string LastDate { get; set; }
    }

    /// <summary> A news (type 1) or present (type 2) a user read or deleted. </summary>
    public sealed class NewsRecord
    {
        public string GenerateId { get; set; }
        public int Type { get; set; }
        public int Id { get; set; }
        public bool Read { get; set; }
        public bool Deleted { get; set; }
    }

    /// <summary>
    /// A user's state of one gacha: group_id and type as the client sends them (type 0 for a
    /// step-up group, else the gacha's id), the 1-based step, the cycles done and the cooldown end.
    /// </summary>
    public sealed class GachaRecord
    {
        public string GenerateId { get; set; }
        public int GroupId { get; set; }
        public int Type { get; set; }
        public int Step { get; set; } = 1;
        public int Cycle { get; set; }
        public string NextDatetime { get; set; }
    }
}
