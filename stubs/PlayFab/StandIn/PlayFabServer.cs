// Stand-in for the PlayFab game server: the in-process state behind PlayFabClientAPI / PlayFabAdminAPI, saved under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.StandIn;

namespace PlayFab.StandIn
{
    /// <summary>A failed server call: becomes the PlayFabError given to the error callback.</summary>
    internal sealed class ServerError : Exception
    {
        public readonly PlayFabErrorCode Code;

        public ServerError(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }

    internal static class PlayFabServer
    {
        internal const string StateFileName = "PlayFabStandIn.json";

        private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true
        };

        private static ServerState state;
        private static string loadedFolder;
        private static Dictionary<string, string> shippedTitleData;
        private static Dictionary<string, string> shippedInternalData;

        internal static string SessionPlayFabId;

        static PlayFabServer()
        {
            Engine.Resetting += Reset;
        }

        private static void Reset()
        {
            state = null;
            loadedFolder = null;
            shippedTitleData = null;
            shippedInternalData = null;
            SessionPlayFabId = null;
        }

        // ------------------------------------------------------------------ state and file

        /// <summary>The server data, (re)loaded from the data folder when that folder changes.</summary>
        internal static ServerState State
        {
            get
            {
                // Unlike PlayFab, which keeps player data on its remote service, this state lives
                // in a JSON file under Application.persistentDataPath, and a change of that folder
                // swaps in another file's players.
                string folder = Application.persistentDataPath;
                if (state == null || !string.Equals(folder, loadedFolder, StringComparison.Ordinal))
                {
                    Load(folder);
                }
                return state;
            }
        }

        private static void Load(string folder)
        {
            loadedFolder = folder;
            string file = Path.Combine(folder, StateFileName);
            state = null;
            if (File.Exists(file))
            {
                try
                {
                    state = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file), FileOptions);
                }
                catch (Exception failure) when (failure is JsonException || failure is IOException || failure is UnauthorizedAccessException)
                {
                    // A server that cannot read its store answers the call with an error; the next call reads the file again.
                    throw new ServerError(PlayFabErrorCode.ConnectionError, "Cannot read " + file + ": " + failure.Message);
                }
            }
            if (state == null)
            {
                state = new ServerState();
            }
            if (SessionPlayFabId != null && !state.Players.ContainsKey(SessionPlayFabId))
            {
                SessionPlayFabId = null;
            }
        }

        internal static void Save()
        {
            ServerState current = State;
            Directory.CreateDirectory(loadedFolder);
            string file = Path.Combine(loadedFolder, StateFileName);
            string temp = file + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(current, FileOptions));
            File.Move(temp, file, true);
        }

        // ------------------------------------------------------------------ calls

        /// <summary>Runs a server call now and hands its answer to the callbacks on the next frame.</summary>
        internal static void Call<TResult>(string endpoint, object request, Func<TResult> work,
            Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
            where TResult : class
        {
            // The work runs at once, inside this call, and only the callbacks wait for a later
            // frame; the PlayFab SDK instead sends an HTTP request and answers when the response
            // arrives.
            TResult result = null;
            PlayFabError error = null;
            try
            {
                if (request == null)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "The request is missing.");
                }
                result = work();
            }
            catch (ServerError failure)
            {
                error = new PlayFabError
                {
                    ApiEndpoint = endpoint,
                    Error = failure.Code,
                    ErrorMessage = failure.Message
                };
            }
            Engine.Post(() =>
            {
                if (error == null)
                {
                    resultCallback?.Invoke(result);
                }
                else
                {
                    errorCallback?.Invoke(error);
                }
            });
        }

        internal static PlayerRecord CurrentPlayer
        {
            get
            {
                ServerState current = State;
                if (SessionPlayFabId == null || !current.Players.TryGetValue(SessionPlayFabId, out PlayerRecord player))
                {
                    throw new ServerError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method.");
                }
                return player;
            }
        }

        internal static PlayerRecord Player(string playFabId)
        {
            if (string.IsNullOrEmpty(playFabId) || !State.Players.TryGetValue(playFabId, out PlayerRecord player))
            {
                throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found: " + playFabId);
            }
            return player;
        }

        internal static PlayerRecord FindByDisplayName(string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
            {
                return null;
            }
            return State.Players.Values.FirstOrDefault(p =>
                string.Equals(p.DisplayName, displayName, StringComparison.OrdinalIgnoreCase));
        }

        internal static long NextNumber()
        {
            ServerState current = State;
            current.NextNumber++;
            return current.NextNumber;
        }

        internal static PlayerRecord CreatePlayer()
        {
            long number = NextNumber();
            // PlayFab assigns its own player IDs, while here the ID is the counter value turned
            // into 16 hex digits, so a fresh state file yields the same sequence of IDs each time.
            PlayerRecord player = new PlayerRecord
            {
                PlayFabId = (0x4B1D0000000000L + number * 0x9E3779L).ToString("X16")
            };
            State.Players[player.PlayFabId] = player;
            return player;
        }

        // ------------------------------------------------------------------ login

        internal static LoginResult Login(PlayerRecord existing, Func<PlayerRecord> create, bool? createAccount,
            GetPlayerCombinedInfoRequestParams info)
        {
            PlayerRecord player = existing;
            bool newlyCreated = false;
            if (player == null)
            {
                if (createAccount != true)
                {
                    throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                player = create();
                newlyCreated = true;
            }
            // Unlike a PlayFab login, no session ticket or entity token is issued; the session is
            // just this static ID, which every later call reads through CurrentPlayer.
            SessionPlayFabId = player.PlayFabId;
            Save();
            return new LoginResult
            {
                PlayFabId = player.PlayFabId,
                NewlyCreated = newlyCreated,
                InfoResultPayload = info == null ? null : CombinedInfo(player, info)
            };
        }

        // ------------------------------------------------------------------ views of the stored data

        internal static bool IsSelf(PlayerRecord player)
        {
            return player.PlayFabId == SessionPlayFabId;
        }

        internal static Dictionary<string, UserDataRecord> UserData(PlayerRecord player, List<string> keys)
        {
            bool self = IsSelf(player);
            Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, DataRecord> entry in player.Data)
            {
                if ((keys != null && keys.Count > 0 && !keys.Contains(entry.Key)) || (!self && !entry.Value.Public))
                {
                    continue;
                }
                // Each record holds only Value, with no LastUpdated or Permission, which PlayFab's
                // UserDataRecord also fills in.
                data[entry.Key] = new UserDataRecord
                {
                    Value = entry.Value.Value
                };
            }
            return data;
        }

        internal static void SetUserData(PlayerRecord player, string key, string value, bool? isPublic)
        {
            if (value == null)
            {
                player.Data.Remove(key);
                return;
            }
            bool keepPublic = player.Data.TryGetValue(key, out DataRecord old) && old.Public;
            player.Data[key] = new DataRecord
            {
                Value = value,
                Public = isPublic ?? keepPublic
            };
        }

        internal static List<StatisticValue> Statistics(PlayerRecord player, List<string> names)
        {
            List<StatisticValue> list = new List<StatisticValue>();
            foreach (KeyValuePair<string, StatRecord> entry in player.Statistics.OrderBy(e => e.Key, StringComparer.Ordinal))
            {
                if (names != null && names.Count > 0 && !names.Contains(entry.Key))
                {
                    continue;
                }
                // The entries carry no Version, unlike PlayFab's StatisticValue, and they come
                // back ordered by name.
                list.Add(new StatisticValue { StatisticName = entry.Key, Value = entry.Value.Value });
            }
            return list;
        }

        internal static void SetStatistic(PlayerRecord player, string name, int value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "StatisticName is required.");
            }
            player.Statistics[name] = new StatRecord { Value = value, Order = NextNumber() };
        }

        internal static PlayerProfileModel Profile(PlayerRecord player)
        {
            // Only DisplayName is filled in, while a PlayFab profile also carries fields such as
            // PlayerId.
            return new PlayerProfileModel
            {
                DisplayName = player.DisplayName
            };
        }

        internal static List<ItemInstance> Inventory(PlayerRecord player)
        {
            // Only ItemId, ItemInstanceId and RemainingUses are copied, while PlayFab's
            // ItemInstance also carries catalog and purchase details.
            return player.Inventory.Select(item => new ItemInstance
            {
                ItemId = item.ItemId,
                ItemInstanceId = item.ItemInstanceId,
                RemainingUses = item.RemainingUses
            }).ToList();
        }

        internal static GetPlayerCombinedInfoResultPayload CombinedInfo(PlayerRecord player, GetPlayerCombinedInfoRequestParams info)
        {
            bool self = IsSelf(player);
            GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
            if (info.GetUserData)
            {
                payload.UserData = UserData(player, info.UserDataKeys);
            }
            if (info.GetUserInventory && self)
            {
                payload.UserInventory = Inventory(player);
            }
            if (info.GetPlayerStatistics)
            {
                payload.PlayerStatistics = Statistics(player, info.PlayerStatisticNames);
            }
            if (info.GetPlayerProfile)
            {
                payload.PlayerProfile = Profile(player);
            }
            return payload;
        }

        /// <summary>Players with the statistic, best first.</summary>
        internal static List<PlayerLeaderboardEntry> Ranking(string statisticName)
        {
            if (string.IsNullOrEmpty(statisticName))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "StatisticName is required.");
            }
            List<KeyValuePair<PlayerRecord, StatRecord>> rows = new List<KeyValuePair<PlayerRecord, StatRecord>>();
            foreach (PlayerRecord player in State.Players.Values)
            {
                if (player.Statistics.TryGetValue(statisticName, out StatRecord stat))
                {
                    rows.Add(new KeyValuePair<PlayerRecord, StatRecord>(player, stat));
                }
            }
            List<PlayerLeaderboardEntry> ranking = new List<PlayerLeaderboardEntry>();
            foreach (KeyValuePair<PlayerRecord, StatRecord> row in rows
                .OrderByDescending(r => r.Value.Value)
                .ThenBy(r => r.Value.Order)
                .ThenBy(r => r.Key.PlayFabId, StringComparer.Ordinal))
            {
                // Entries carry only DisplayName and StatValue, with no Position or PlayFabId,
                // both of which PlayFab leaderboard entries include.
                ranking.Add(new PlayerLeaderboardEntry
                {
                    DisplayName = row.Key.DisplayName,
                    StatValue = row.Value.Value
                });
            }
            return ranking;
        }

        // ------------------------------------------------------------------ title data

        internal static Dictionary<string, string> TitleData(bool internalData, List<string> keys)
        {
            LoadShippedTitleData();
            Dictionary<string, string> data = new Dictionary<string, string>(internalData ? shippedInternalData : shippedTitleData);
            foreach (KeyValuePair<string, string> entry in internalData ? State.TitleInternalData : State.TitleData)
            {
                if (entry.Value == null)
                {
                    data.Remove(entry.Key);
                }
                else
                {
                    data[entry.Key] = entry.Value;
                }
            }
            if (keys != null && keys.Count > 0)
            {
                data = data.Where(e => keys.Contains(e.Key)).ToDictionary(e => e.Key, e => e.Value);
            }
            return data;
        }

        internal static void SetTitleData(bool internalData, string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ServerError(PlayFabErrorCode.InvalidParams, "Key is required.");
            }
            (internalData ? State.TitleInternalData : State.TitleData)[key] = value;
            Save();
        }

        /// <summary>Reads the title data shipped next to the stand-ins: {"TitleData": {...}, "TitleInternalData": {...}}.</summary>
        private static void LoadShippedTitleData()
        {
            if (shippedTitleData != null)
            {
                return;
            }
            shippedTitleData = new Dictionary<string, string>();
            shippedInternalData = new Dictionary<string, string>();
            string file = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
            if (!File.Exists(file))
            {
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                ReadSection(document.RootElement, "TitleData", shippedTitleData);
                ReadSection(document.RootElement, "TitleInternalData", shippedInternalData);
            }
        }

        private static void ReadSection(JsonElement root, string name, Dictionary<string, string> into)
        {
            if (!root.TryGetProperty(name, out JsonElement section) || section.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (JsonProperty entry in section.EnumerateObject())
            {
                // Title data values are strings; an object or array in the file is stored as its JSON text.
                into[entry.Name] = entry.Value.ValueKind == JsonValueKind.String ? entry.Value.GetString() : JsonSerializer.Serialize(entry.Value);
            }
        }

        // ------------------------------------------------------------------ CloudScript

        /// <summary>A named value of a CloudScript argument (an anonymous object's property), or null.</summary>
        internal static object Argument(object args, string name)
        {
            PropertyInfo property = args.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null ? property.GetValue(args) : null;
        }

        /// <summary>Reads a number the way a script would, or null when there is none.</summary>
        internal static int? ToInt(object value)
        {
            return value == null ? (int?)null : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
