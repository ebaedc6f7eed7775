// Stand-in for PlayFab.PlayFabAdminAPI (PlayFab Unity SDK admin API): the title internal data call, answered by the stand-in server.
using System;
using PlayFab.AdminModels;
using PlayFab.StandIn;

namespace PlayFab
{
    public static class PlayFabAdminAPI
    {
        private const string Endpoint = "/Admin/";

        public static void GetTitleInternalData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "GetTitleInternalData", request,
                () => new GetTitleDataResult { Data = PlayFabServer.TitleData(true, null) },
                resultCallback, errorCallback);
        }
    }
}
