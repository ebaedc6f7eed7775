// Stand-in for the PlayFab.ClientModels GetPlayerCombinedInfo types (PlayFab Unity SDK).
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserData;
        public List<string> UserDataKeys;
        public bool GetUserReadOnlyData;
        public List<string> UserReadOnlyDataKeys;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetPlayerStatistics;
        public List<string> PlayerStatisticNames;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
        public bool GetTitleData;
        public List<string> TitleDataKeys;
    }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, UserDataRecord> UserData;
        public uint UserDataVersion;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public uint UserReadOnlyDataVersion;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, string> TitleData;
    }
}
