// The game server stand-in: what it keeps of each user's event (points, rewards, stages, boost) and contest partner.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<EventUserRecord> EventUsers { get; set; } = new List<EventUserRecord>();
        public List<AttendantRecord> Attendants { get; set; } = new List<AttendantRecord>();
    }

    /// <summary> One user's part in one event, as the client's TblUserEventDto reads it. </summary>
    public sealed class EventUserRecord
    {
        public int EventId { get; set; }
        public string GenerateId { get; set; }
        public int Point { get; set; }
        /// <summary> Received rewards, "mstId_count,mstId_count". </summary>
        public string GetInfo { get; set; } = string.Empty;
        /// <summary> One digit per cleared stage: its best rank (stars). </summary>
        public string Stage { get; set; } = string.Empty;
        public int BoostType { get; set; }
        public string BoostDatetime { get; set; }
        public bool RankingReceived { get; set; }
    }

    /// <summary> A contest partner chosen by a user (Friend/SelectAttendant). </summary>
    public sealed class AttendantRecord
    {
        public string GenerateId { get; set; }
        public int UserId { get; set; }
        public string Time { get; set; }
    }
}
