// Stand-in for the PlayFab.ClientModels GetPlayerCombinedInfo types (PlayFab Unity SDK).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// The SDK class has more flags, such as GetUserAccountInfo and GetTitleData, absent here.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserData;
        public List<string> UserDataKeys;
        public bool GetUserInventory;
        public bool GetPlayerStatistics;
        public List<string> PlayerStatisticNames;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerCombinedInfoRequest
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoResult
    {
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, UserDataRecord> UserData;
        public List<ItemInstance> UserInventory;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
    }
}
