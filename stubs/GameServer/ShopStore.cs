// The game server stand-in: what the shops remember (purchases whose receipts were accepted, gacha draws, login bonus, news).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<PurchaseRecord> Purchases { get; set; } = new List<PurchaseRecord>();
    }

    /// <summary> A store transaction the receipt check accepted; each is credited once. </summary>
    public sealed class PurchaseRecord
    {
        public string GenerateId { get; set; }
        public string ProductId { get; set; }
        public string TransactionId { get; set; }
        public string Time { get; set; }
    }
}
