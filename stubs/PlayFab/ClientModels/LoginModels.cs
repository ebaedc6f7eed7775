// Stand-in for the PlayFab.ClientModels login and account types (PlayFab Unity SDK).
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
    }
}
