// Stand-in for PlayFab.Json.PlayFabSimpleJson (PlayFab Unity SDK): same JSON helpers as JsonWrapper.
using System;

namespace PlayFab.Json
{
    public static class PlayFabSimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonWrapper.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonWrapper.DeserializeObject<T>(json);
        }

        public static object DeserializeObject(string json, Type type)
        {
            return JsonWrapper.DeserializeObject(json, type);
        }

        public static object DeserializeObject(string json)
        {
            return JsonWrapper.DeserializeObject(json);
        }
    }
}
