// The game server stand-in: what it remembers between runs, kept in store.json in its state folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class Store
    {
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();
        public List<ReferrerRecord> Referrers { get; set; } = new List<ReferrerRecord>();
        public List<HistoryRow> History { get; set; } = new List<HistoryRow>();
        public List<TakeoverRecord> Takeovers { get; set; } = new List<TakeoverRecord>();

        public static Store Load(string path)
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Server.JsonOptions) : new Store();
        }

        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(this, Server.JsonOptions));
        }
    }

    /// <summary> A user as the client's UserDto reads it. </summary>
    public sealed class UserRecord
    {
        public int Id { get; set; }
        public string GenerateId { get; set; }
        public string PublicId { get; set; }
        public string FriendId { get; set; }
        public string Language { get; set; }
        public string Name { get; set; }
        public int ReferrerType { get; set; }
        public string AppVer { get; set; }
        public string Model { get; set; }
    }

    public sealed class ReferrerRecord
    {
        public string ReferrerType { get; set; }
        public string GenerateId { get; set; }
        public string Time { get; set; }
    }

    public sealed class HistoryRow
    {
        public string Path { get; set; }
        public Dictionary<string, List<string>> Fields { get; set; }
        public string Time { get; set; }
    }

    /// <summary> A takeover (account transfer) record as the client's TakeoverDto reads it. </summary>
    public sealed class TakeoverRecord
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Data { get; set; }
        public string GenerateId { get; set; }
    }
}
