// Stand-in for PlayFab.PlayFabErrorCode (PlayFab Unity SDK): the error codes the stand-in server and the game use.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        ConnectionError = 2,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        InvalidGoogleToken = 1026,
        ItemNotOwned = 1048,
        NameNotAvailable = 1058,
        NoRemainingUses = 1061,
        NotAuthenticated = 1074,
        UsersAlreadyFriends = 1183,
        UserAlreadyAdded = 1184
    }
}
