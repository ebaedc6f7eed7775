// Stand-in test hooks for the PlayFab stand-in server (no PlayFab counterpart): tests add other players and read what was stored.
using System;
using System.Collections.Generic;
using PlayFab.StandIn;

namespace PlayFab
{
    /// <summary>For tests only: the game itself never calls this.</summary>
    public static class PlayFabStandIn
    {
        /// <summary>The PlayFabId of the player logged in on this client, or null.</summary>
        public static string LoggedInPlayFabId
        {
            get { return PlayFabServer.SessionPlayFabId; }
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

        public static int? GetStatistic(string playFabId, string statisticName)
        {
            return PlayFabServer.Player(playFabId).Statistics.TryGetValue(statisticName, out StatRecord stat)
                ? stat.Value
                : (int?)null;
        }

        public static void SetUserData(string playFabId, string key, string value)
        {
            PlayerRecord player = PlayFabServer.Player(playFabId);
            PlayFabServer.SetUserData(player, key, value, true);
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
        public static string GrantItem(string playFabId, string itemId)
        {
            PlayerRecord player = PlayFabServer.Player(playFabId);
            ItemRecord item = new ItemRecord
            {
                ItemId = itemId,
                ItemInstanceId = PlayFabServer.NextNumber().ToString("X16"),
                RemainingUses = 1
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
    }
}
