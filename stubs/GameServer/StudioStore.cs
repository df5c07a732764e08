// The game server stand-in: what it remembers of the limited-time cat (its purchases).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<LimitedCatPurchase> LimitedCatPurchases { get; set; } = new List<LimitedCatPurchase>();
    }

    public sealed class LimitedCatPurchase
    {
        public string GenerateId { get; set; }
        public int MstId { get; set; }
        public string Time { get; set; }
    }
}
