// Stand-in for PlayFab.Json.JsonWrapper (PlayFab Unity SDK): JSON text to and from objects, over System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace PlayFab.Json
{
    public static class JsonWrapper
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true
        };

        public static string SerializeObject(object json)
        {
            return json == null ? "null" : JsonSerializer.Serialize(json, json.GetType(), Options);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static object DeserializeObject(string json, Type type)
        {
            return JsonSerializer.Deserialize(json, type, Options);
        }

        /// <summary>Untyped reading: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
        /// numbers long or double, as PlayFab's own JSON reader hands them out.</summary>
        public static object DeserializeObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToPlain(document.RootElement);
            }
        }

        internal static object ToPlain(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        map[property.Name] = ToPlain(property.Value);
                    }
                    return map;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    if (element.TryGetInt64(out long whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
