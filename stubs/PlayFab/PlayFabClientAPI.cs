// Stand-in for PlayFab.PlayFabClientAPI (PlayFab Unity SDK): client calls answered by the in-process stand-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.StandIn;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private const string Endpoint = "/Client/";

        // ------------------------------------------------------------------ login

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            // request.TitleId is never read here, while the SDK sends it, or
            // PlayFabSettings.TitleId, to choose the title the login is for.
            PlayFabServer.Call(Endpoint + "LoginWithCustomID", request, () =>
            {
                string customId = request.CustomId;
                if (string.IsNullOrEmpty(customId))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "CustomId is required.");
                }
                PlayerRecord existing = PlayFabServer.State.Players.Values.FirstOrDefault(p => p.CustomIds.Contains(customId));
                return PlayFabServer.Login(existing, () =>
                {
                    PlayerRecord created = PlayFabServer.CreatePlayer();
                    created.CustomIds.Add(customId);
                    return created;
                }, request.CreateAccount, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "LoginWithGoogleAccount", request, () =>
            {
                // The auth code is read locally by GoogleAuthCodes.TryReadAccount instead of being
                // exchanged with Google, as the service does.
                if (!GooglePlayGames.GoogleAuthCodes.TryReadAccount(request.ServerAuthCode, out string googleId))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidGoogleToken, "Invalid Google server auth code.");
                }
                PlayerRecord existing = PlayFabServer.State.Players.Values.FirstOrDefault(p => p.GoogleId == googleId);
                return PlayFabServer.Login(existing, () =>
                {
                    PlayerRecord created = PlayFabServer.CreatePlayer();
                    created.GoogleId = googleId;
                    return created;
                }, request.CreateAccount, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ account and profile

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request,
            Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "UpdateUserTitleDisplayName", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                string name = request.DisplayName;
                if (string.IsNullOrEmpty(name) || name.Length < 3 || name.Length > 25)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters.");
                }
                PlayerRecord holder = PlayFabServer.FindByDisplayName(name);
                if (holder != null && holder != player)
                {
                    throw new ServerError(PlayFabErrorCode.NameNotAvailable, "Name not available");
                }
                player.DisplayName = name;
                PlayFabServer.Save();
                return new UpdateUserTitleDisplayNameResult();
            }, resultCallback, errorCallback);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request,
            Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "GetPlayerCombinedInfo", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                if (!string.IsNullOrEmpty(request.PlayFabId))
                {
                    player = PlayFabServer.Player(request.PlayFabId);
                }
                if (request.InfoRequestParameters == null)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "InfoRequestParameters is required.");
                }
                return new GetPlayerCombinedInfoResult
                {
                    InfoResultPayload = PlayFabServer.CombinedInfo(player, request.InfoRequestParameters)
                };
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ player data and title data

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "UpdateUserData", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                if (request.Data == null || request.Data.Count == 0)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Data is required.");
                }
                bool? isPublic = request.Permission.HasValue ? request.Permission == UserDataPermission.Public : (bool?)null;
                foreach (KeyValuePair<string, string> entry in request.Data)
                {
                    PlayFabServer.SetUserData(player, entry.Key, entry.Value, isPublic);
                }
                PlayFabServer.Save();
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "GetTitleData", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                return new GetTitleDataResult { Data = PlayFabServer.TitleData(false, request.Keys) };
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ statistics and leaderboards

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "GetLeaderboard", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                int count = Math.Clamp(request.MaxResultsCount ?? 10, 0, 100);
                List<PlayerLeaderboardEntry> ranking = PlayFabServer.Ranking(request.StatisticName);
                return new GetLeaderboardResult
                {
                    Leaderboard = ranking.Skip(Math.Max(0, request.StartPosition)).Take(count).ToList()
                };
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ friends

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            // Only FriendTitleDisplayName is accepted here; the service can also find the friend
            // by PlayFab ID, username or email.
            PlayFabServer.Call(Endpoint + "AddFriend", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                PlayerRecord friend;
                if (!string.IsNullOrEmpty(request.FriendTitleDisplayName))
                {
                    friend = PlayFabServer.FindByDisplayName(request.FriendTitleDisplayName);
                }
                else
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "A friend identifier is required.");
                }
                if (friend == null)
                {
                    throw new ServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                if (friend == player)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "Players cannot add themselves as friends.");
                }
                if (player.Friends.Contains(friend.PlayFabId))
                {
                    throw new ServerError(PlayFabErrorCode.UsersAlreadyFriends, "The users are already friends.");
                }
                player.Friends.Add(friend.PlayFabId);
                PlayFabServer.Save();
                return new AddFriendResult();
            }, resultCallback, errorCallback);
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "RemoveFriend", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                if (string.IsNullOrEmpty(request.FriendPlayFabId))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "FriendPlayFabId is required.");
                }
                if (!player.Friends.Remove(request.FriendPlayFabId))
                {
                    PlayFabServer.Player(request.FriendPlayFabId);
                }
                PlayFabServer.Save();
                return new RemoveFriendResult();
            }, resultCallback, errorCallback);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            // request.ProfileConstraints is never read, so no profile comes back with each friend,
            // unlike the service.
            PlayFabServer.Call(Endpoint + "GetFriendsList", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                List<PlayFab.ClientModels.FriendInfo> friends = new List<PlayFab.ClientModels.FriendInfo>();
                foreach (string friendId in player.Friends)
                {
                    if (PlayFabServer.State.Players.TryGetValue(friendId, out PlayerRecord friend))
                    {
                        friends.Add(new PlayFab.ClientModels.FriendInfo
                        {
                            FriendPlayFabId = friend.PlayFabId,
                            TitleDisplayName = friend.DisplayName
                        });
                    }
                }
                return new GetFriendsListResult { Friends = friends };
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ inventory

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "GetUserInventory", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                return new GetUserInventoryResult
                {
                    Inventory = PlayFabServer.Inventory(player)
                };
            }, resultCallback, errorCallback);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "ConsumeItem", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                ItemRecord item = player.Inventory.FirstOrDefault(i => i.ItemInstanceId == request.ItemInstanceId);
                if (item == null)
                {
                    throw new ServerError(PlayFabErrorCode.ItemNotOwned, "Item not owned: " + request.ItemInstanceId);
                }
                if (request.ConsumeCount <= 0)
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "ConsumeCount must be positive.");
                }
                if (item.RemainingUses < request.ConsumeCount)
                {
                    throw new ServerError(PlayFabErrorCode.NoRemainingUses, "Not enough uses left.");
                }
                item.RemainingUses -= request.ConsumeCount;
                if (item.RemainingUses == 0)
                {
                    player.Inventory.Remove(item);
                }
                PlayFabServer.Save();
                return new ConsumeItemResult();
            }, resultCallback, errorCallback);
        }

        // ------------------------------------------------------------------ events and CloudScript

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            // Only the event name is checked; the event and its Body are dropped, while the
            // service writes them to the player's PlayStream.
            PlayFabServer.Call(Endpoint + "WritePlayerEvent", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                if (string.IsNullOrEmpty(request.EventName))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "EventName is required.");
                }
                return new WriteEventResponse();
            }, resultCallback, errorCallback);
        }

        /// <summary>Runs the title's CloudScript handlers (see CloudScript). As on the service, a script failure comes
        /// back in the result's Error, not through the error callback.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Call(Endpoint + "ExecuteCloudScript", request, () =>
            {
                PlayerRecord player = PlayFabServer.CurrentPlayer;
                if (string.IsNullOrEmpty(request.FunctionName))
                {
                    throw new ServerError(PlayFabErrorCode.InvalidParams, "FunctionName is required.");
                }
                return CloudScript.Execute(player, request);
            }, resultCallback, errorCallback);
        }
    }
}
