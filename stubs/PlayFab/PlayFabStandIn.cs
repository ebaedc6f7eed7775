// Stand-in test hooks for the PlayFab stand-in server (no PlayFab counterpart): tests add other players and read what was stored.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.StandIn;

namespace PlayFab
{
    /// <summary>One player event recorded by WritePlayerEvent.</summary>
    public sealed class PlayFabStandInEvent
    {
        public string PlayFabId;
        public string EventName;
        public DateTime Timestamp;
        /// <summary>The event body as JSON (enum values written by name).</summary>
        public string BodyJson;
    }

    /// <summary>For tests only: the game itself never calls this.</summary>
    public static class PlayFabStandIn
    {
        /// <summary>The JSON file holding the server's data (under Application.persistentDataPath).</summary>
        public static string StateFile
        {
            get { return PlayFabServer.StateFile; }
        }

        /// <summary>The PlayFabId of the player logged in on this client, or null.</summary>
        public static string LoggedInPlayFabId
        {
            get { return PlayFabServer.SessionPlayFabId; }
        }

        /// <summary>Deletes every account, event and run-time title data entry, and logs the client out.</summary>
        public static void ClearServer()
        {
            PlayFabServer.Clear();
        }

        /// <summary>Creates another player with a display name (must be free) and optional statistics; returns its PlayFabId.
        /// With a customId the account can also log in by LoginWithCustomID.</summary>
        public static string CreatePlayer(string displayName, Dictionary<string, int> statistics = null, string customId = null)
        {
            if (displayName != null && PlayFabServer.FindByDisplayName(displayName) != null)
            {
                throw new InvalidOperationException("Display name already taken: " + displayName);
            }
            PlayerRecord player = PlayFabServer.CreatePlayer();
            player.DisplayName = displayName;
            if (customId != null)
            {
                player.CustomIds.Add(customId);
            }
            if (statistics != null)
            {
                foreach (KeyValuePair<string, int> statistic in statistics)
                {
                    PlayFabServer.SetStatistic(player, statistic.Key, statistic.Value);
                }
            }
            PlayFabServer.Save();
            return player.PlayFabId;
        }

        public static void SetStatistic(string playFabId, string statisticName, int value)
        {
            PlayFabServer.SetStatistic(PlayFabServer.Player(playFabId), statisticName, value);
            PlayFabServer.Save();
        }

        public static int? GetStatistic(string playFabId, string statisticName)
        {
            return PlayFabServer.Player(playFabId).Statistics.TryGetValue(statisticName, out StatRecord stat)
                ? stat.Value
                : (int?)null;
        }

        public static void SetUserData(string playFabId, string key, string value, bool isPublic = true)
        {
            PlayerRecord player = PlayFabServer.Player(playFabId);
            PlayFabServer.SetUserData(player, key, value, isPublic);
            player.DataVersion++;
            PlayFabServer.Save();
        }

        public static string GetUserData(string playFabId, string key)
        {
            return PlayFabServer.Player(playFabId).Data.TryGetValue(key, out DataRecord record) ? record.Value : null;
        }

        public static string GetDisplayName(string playFabId)
        {
            return PlayFabServer.Player(playFabId).DisplayName;
        }

        /// <summary>The PlayFabIds in this player's friend list.</summary>
        public static List<string> GetFriends(string playFabId)
        {
            return new List<string>(PlayFabServer.Player(playFabId).Friends);
        }

        /// <summary>Puts friendPlayFabId on playFabId's friend list (one way, as on PlayFab).</summary>
        public static void AddFriend(string playFabId, string friendPlayFabId)
        {
            PlayerRecord player = PlayFabServer.Player(playFabId);
            PlayFabServer.Player(friendPlayFabId);
            if (!player.Friends.Contains(friendPlayFabId))
            {
                player.Friends.Add(friendPlayFabId);
                PlayFabServer.Save();
            }
        }

        /// <summary>Grants an inventory item (e.g. a leaderboard reward); returns its ItemInstanceId.</summary>
        public static string GrantItem(string playFabId, string itemId, int uses = 1)
        {
            PlayerRecord player = PlayFabServer.Player(playFabId);
            ItemRecord item = new ItemRecord
            {
                ItemId = itemId,
                ItemInstanceId = PlayFabServer.NextNumber().ToString("X16"),
                RemainingUses = uses,
                PurchaseDate = DateTime.UtcNow
            };
            player.Inventory.Add(item);
            PlayFabServer.Save();
            return item.ItemInstanceId;
        }

        /// <summary>Sets (or with null, removes) a title data entry on top of the shipped TitleData.json.</summary>
        public static void SetTitleData(string key, string value, bool internalData = false)
        {
            PlayFabServer.SetTitleData(internalData, key, value);
        }

        public static Dictionary<string, string> GetTitleData(bool internalData = false)
        {
            return PlayFabServer.TitleData(internalData, null);
        }

        /// <summary>Every recorded player event, oldest first.</summary>
        public static List<PlayFabStandInEvent> Events
        {
            get
            {
                return PlayFabServer.State.Events.Select(e => new PlayFabStandInEvent
                {
                    PlayFabId = e.PlayFabId,
                    EventName = e.EventName,
                    Timestamp = e.Timestamp,
                    BodyJson = e.BodyJson
                }).ToList();
            }
        }
    }
}
