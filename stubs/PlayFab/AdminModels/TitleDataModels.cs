// Stand-in for the PlayFab.AdminModels title data types (PlayFab Unity SDK admin API).
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.AdminModels
{
    public class GetTitleDataRequest : PlayFabRequestCommon
    {
    }

    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data;
    }
}
