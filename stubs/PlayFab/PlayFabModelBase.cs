// Stand-in for PlayFab.SharedModels request/result bases (PlayFab Unity SDK): PlayFabRequestCommon, PlayFabResultCommon.
namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
    }

    public class PlayFabResultCommon
    {
    }
}
