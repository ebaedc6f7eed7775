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

    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string AndroidDeviceId;
        public string AndroidDevice;
        public string OS;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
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

    public class GetAccountInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string TitleDisplayName;
        public string Username;
        public string Email;
    }

    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public DateTime Created;
        public string Username;
        public UserTitleInfo TitleInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserGoogleInfo GoogleInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
        public DateTime Created;
        public DateTime? FirstLogin;
        public DateTime? LastLogin;
        public bool? isBanned;
    }

    public class UserCustomIdInfo
    {
        public string CustomId;
    }

    public class UserGoogleInfo
    {
        public string GoogleId;
        public string GoogleName;
        public string GoogleEmail;
    }

    public class UserAndroidDeviceInfo
    {
        public string AndroidDeviceId;
    }

    public class GetPlayerProfileRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerProfileResult : PlayFabResultCommon
    {
        public PlayerProfileModel PlayerProfile;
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
