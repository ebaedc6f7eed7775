// Stand-in for the PlayFab.AdminModels title data types (PlayFab Unity SDK admin API).
using System.Collections.Generic;

namespace PlayFab.AdminModels
{
    public class GetTitleDataRequest
    {
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }
}
