// Stand-in for PlayFab.PlayFabErrorCode (PlayFab Unity SDK): the error codes the stand-in server and the game use.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Unknown = 1,
        ConnectionError = 2,
        JsonParseError = 3,
        Success = 0,
        UnkownError = 500,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        InvalidTitleId = 1004,
        UsernameNotAvailable = 1009,
        AccountAlreadyLinked = 1011,
        AccountNotLinked = 1014,
        InvalidGoogleToken = 1026,
        ItemNotFound = 1047,
        ItemNotOwned = 1048,
        NameNotAvailable = 1058,
        NoRemainingUses = 1061,
        NotAuthenticated = 1074,
        NotAuthorized = 1089,
        UsersAlreadyFriends = 1183,
        UserAlreadyAdded = 1184,
        CloudScriptNotFound = 1197,
        ProfileDoesNotExist = 1298
    }
}
