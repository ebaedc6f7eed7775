// Stand-in for the PlayFab.ClientModels login and account types (PlayFab Unity SDK).
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string PlayerSecret;
        public Dictionary<string, string> CustomTags;
    }

    public class LoginWithGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string PlayerSecret;
        public bool? SetEmail;
        public Dictionary<string, string> CustomTags;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
        public DateTime? LastLoginTime;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
        public Dictionary<string, string> CustomTags;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowCreated;
        public bool ShowLastLogin;
        public bool ShowStatistics;
        public bool ShowAvatarUrl;
    }

    public class PlayerProfileModel
    {
        public string PlayerId;
        public string TitleId;
        public string DisplayName;
        public DateTime? Created;
        public DateTime? LastLogin;
        public string AvatarUrl;
        public List<StatisticModel> Statistics;
    }

    public class StatisticModel
    {
        public string Name;
        public int Value;
        public int Version;
    }
}
