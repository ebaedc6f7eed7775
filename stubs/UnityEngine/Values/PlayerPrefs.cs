// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in PlayerPrefs.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Ints, floats and strings by key, written through to Application.persistentDataPath/PlayerPrefs.json
    /// as {"ints": {...}, "floats": {...}, "strings": {...}}. A key holds one type; reading it as
    /// another type gives the default. The file is read again when the data folder changes and after
    /// Engine.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static readonly object gate = new object();
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        static PlayerPrefs()
        {
            StandIn.Engine.Resetting += () =>
            {
                lock (gate)
                {
                    values.Clear();
                    loadedFrom = null;
                }
            };
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key) is int value ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key) is string value ? value : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return key != null && Load().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (key != null && Load().Remove(key))
                {
                    Write();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Load().Clear();
                // Like Set and DeleteKey, this writes the file straight away instead of waiting
                // for a save or for the application to quit, as Unity does.
                Write();
            }
        }

        private static object Get(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (gate)
            {
                return Load().TryGetValue(key, out object value) ? value : null;
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (gate)
            {
                Load()[key] = value;
                // Every change is written to the file at once. Unity keeps changes in memory and
                // writes them to disk only on PlayerPrefs.Save or when the application quits.
                Write();
            }
        }

        private static string FilePath(string folder) => Path.Combine(folder, FileName);

        private static Dictionary<string, object> Load()
        {
            string folder = Application.persistentDataPath;
            if (folder == loadedFrom)
            {
                return values;
            }
            values.Clear();
            loadedFrom = folder;
            string path = FilePath(folder);
            if (!File.Exists(path))
            {
                return values;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = document.RootElement;
                if (root.TryGetProperty("ints", out JsonElement ints))
                {
                    foreach (JsonProperty entry in ints.EnumerateObject())
                    {
                        values[entry.Name] = entry.Value.GetInt32();
                    }
                }
                if (root.TryGetProperty("floats", out JsonElement floats))
                {
                    foreach (JsonProperty entry in floats.EnumerateObject())
                    {
                        values[entry.Name] = entry.Value.GetSingle();
                    }
                }
                if (root.TryGetProperty("strings", out JsonElement strings))
                {
                    foreach (JsonProperty entry in strings.EnumerateObject())
                    {
                        values[entry.Name] = entry.Value.GetString();
                    }
                }
            }
            return values;
        }

        private static void Write()
        {
            JsonObject ints = new JsonObject();
            JsonObject floats = new JsonObject();
            JsonObject strings = new JsonObject();
            foreach (KeyValuePair<string, object> entry in values)
            {
                switch (entry.Value)
                {
                    case int i:
                        ints[entry.Key] = i;
                        break;
                    case float f:
                        floats[entry.Key] = f;
                        break;
                    case string s:
                        strings[entry.Key] = s;
                        break;
                }
            }
            JsonObject root = new JsonObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
            string path = FilePath(loadedFrom);
            string temp = path + ".tmp";
            File.WriteAllText(temp, root.ToJsonString(StandIn.Serialization.WriteOptions(true)));
            File.Move(temp, path, true);
        }
    }
}
