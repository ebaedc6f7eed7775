// Stand-in for the PlayFab game server's stored data (accounts, player data, statistics, friends, inventory), kept as JSON.
using System.Collections.Generic;

namespace PlayFab.StandIn
{
    internal sealed class ServerState
    {
        public long NextNumber;
        public Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();
        // Title data written at run time (test hook or admin call); null removes a key of the shipped file.
        public Dictionary<string, string> TitleData = new Dictionary<string, string>();
        public Dictionary<string, string> TitleInternalData = new Dictionary<string, string>();
    }

    internal sealed class PlayerRecord
    {
        public string PlayFabId;
        public string DisplayName;
        public List<string> CustomIds = new List<string>();
        public string GoogleId;
        public Dictionary<string, DataRecord> Data = new Dictionary<string, DataRecord>();
        public Dictionary<string, StatRecord> Statistics = new Dictionary<string, StatRecord>();
        public List<string> Friends = new List<string>();
        public List<ItemRecord> Inventory = new List<ItemRecord>();
    }

    internal sealed class DataRecord
    {
        public string Value;
        public bool Public;
    }

    internal sealed class StatRecord
    {
        public int Value;
        // Order of the last change, so equal values rank the earlier one first.
        public long Order;
    }

    internal sealed class ItemRecord
    {
        public string ItemId;
        public string ItemInstanceId;
        public int RemainingUses;
    }
}
