// Stand-in for the PlayFab.ClientModels statistics and leaderboard types (PlayFab Unity SDK).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>
    /// The SDK entry also has PlayFabId, Position and Profile, missing here.
    /// </summary>
    public class PlayerLeaderboardEntry
    {
        public string DisplayName;
        public int StatValue;
    }
}
