using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The game's PlayFab client layer: logs the player in (device id or Google Play), loads the saved
/// profile into C_PlayerManager, saves player data, runs the title's CloudScript and reads the
/// daily event, the trophy leaderboard, leaderboard rewards and friends.
/// Kept alive across scenes; a second copy destroys itself.
/// </summary>
public class C_PlayFabManager : MonoBehaviour
{
    /// <summary>
    /// Holds the logged-in player's PlayFab id. The holder itself never changes, so callers may
    /// read playFabId.Value at any time; Value is null until a login succeeds.
    /// </summary>
    public class PlayFabIdHolder
    {
        public string Value;
    }

    //---Singleton---
    private static C_PlayFabManager _instance;
    public static C_PlayFabManager Instance { get { return _instance; } }
    //---Singleton---

    /// <summary>The logged-in player's PlayFab id (Photon user id, room names, challenge sender).</summary>
    public static readonly PlayFabIdHolder playFabId = new PlayFabIdHolder();

    /// <summary>Raised after a login and the profile load; true when the player still has to pick a name.</summary>
    public static event Action<bool> LoginCompleted;
    /// <summary>Raised when a login or the profile load fails, with the error report.</summary>
    public static event Action<string> LoginFailed;

    /// <summary>Offline mode: nothing goes to PlayFab, the player data lives in the local prefs.</summary>
    public bool testMode;

    #region Server keys
    // User data keys C_PlayerManager writes to PlayFab. Three differ from the local prefs keys:
    // heroes ("PlayerHeroes" locally), additional info ("PlayerAdditionalInfo") and the game-ended
    // flag ("IsGameEnded").
    private const string KEY_HEROES = "PlayerAllHeroCards";
    private const string KEY_DECK = "PlayerCurrentDeck";
    private const string KEY_CHEST_LIST = "PlayerChestList";
    private const string KEY_CROWN_CHEST = "PlayerCrownChest";
    private const string KEY_SHOP_HEROES = "PlayerShopHeroes";
    private const string KEY_EXP = "PlayerExp";
    private const string KEY_GOLD = "PlayerGold";
    private const string KEY_GEM = "PlayerGem";
    private const string KEY_CONSUMABLES = "PlayerSavedConsume";
    private const string KEY_TUTORIAL = "PlayerTutorialProgress";
    private const string KEY_GAME_FINISHED = "IsGameFinished";
    private const string KEY_LAST_GAME = "LastGameDetails";
    private const string KEY_ADDITIONAL_INFO = "PlayersAdditionalInfo";
    private const string KEY_EVENT_PROGRESS = "PlayerEventProgress";

    // The trophies are statistics, written by the CloudScript functions "UpdateTrophy" and
    // "UpdatePlayerPenalty".
    private const string STAT_TROPHY = "PlayerSavedTrophy";
    private const string STAT_HIGHEST_TROPHY = "PlayerHighestTrophy";

    // Title data key of the daily event: {"id": <HeroId name>, "endTime": "yyyy-MM-dd HH:mm:ss"}.
    private const string TITLE_DAILY_EVENT = "DailyEvent";

    private const int LEADERBOARD_SIZE = 100;
    #endregion

    [Serializable]
    private class DailyEventData
    {
        public string id;
        public string endTime;
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
            playFabId.Value = null;
        }
    }

    #region Login
    /// <summary>
    /// Logs in with this device's id, creating the account on the first login.
    /// </summary>
    public void GuestLogin()
    {
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CustomId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            InfoRequestParameters = LoginInfoParameters()
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnLoginError);
    }

    /// <summary>
    /// Signs in to Google Play Games, which hands its server auth code to GooglePlayLogin.
    /// </summary>
    public void PlayFabSocialLogin()
    {
        if (C_GameServicesManager.Instance == null)
        {
            Debug.LogWarning("No game services manager for the social login");
            LoginFailed?.Invoke("Game services are not available");
            return;
        }

        C_GameServicesManager.Instance.LoginGameServices();
    }

    /// <summary>
    /// Logs in with a Google Play server auth code, creating the account on the first login.
    /// </summary>
    public void GooglePlayLogin(string serverAuthCode)
    {
        LoginWithGoogleAccountRequest request = new LoginWithGoogleAccountRequest
        {
            TitleId = PlayFabSettings.TitleId,
            ServerAuthCode = serverAuthCode,
            CreateAccount = true,
            InfoRequestParameters = LoginInfoParameters()
        };
        PlayFabClientAPI.LoginWithGoogleAccount(request, OnLoginSuccess, OnLoginError);
    }

    /// <summary>
    /// What the login brings back with it: the saved user data, the trophy statistics, the display
    /// name and the inventory (leaderboard rewards).
    /// </summary>
    private GetPlayerCombinedInfoRequestParams LoginInfoParameters()
    {
        return new GetPlayerCombinedInfoRequestParams
        {
            GetUserData = true,
            GetPlayerStatistics = true,
            PlayerStatisticNames = new List<string> { STAT_TROPHY, STAT_HIGHEST_TROPHY },
            GetPlayerProfile = true,
            ProfileConstraints = new PlayerProfileViewConstraints { ShowDisplayName = true },
            GetUserInventory = true
        };
    }

    private void OnLoginSuccess(LoginResult result)
    {
        Debug.Log("PlayFab login: " + result.PlayFabId + (result.NewlyCreated ? " (new account)" : string.Empty));
        playFabId.Value = result.PlayFabId;

        GetPlayerCombinedInfoResultPayload payload = result.InfoResultPayload ?? new GetPlayerCombinedInfoResultPayload();
        string displayName = payload.PlayerProfile != null ? payload.PlayerProfile.DisplayName : null;
        // A player without a display name has not finished the sign-up: the login screen asks for
        // the name before going on.
        bool isNew = result.NewlyCreated || string.IsNullOrEmpty(displayName);

        C_PlayerManager.Instance.InitPlayer();
        Dictionary<string, string> defaults = LoadPlayerData(payload, displayName);

        if (defaults.Count == 0)
        {
            LoginCompleted?.Invoke(isNew);
            return;
        }

        // Like the local load, the parts the account does not have yet are stored from the profile.
        UpdatePlayerData(defaults, () => LoginCompleted?.Invoke(isNew), () =>
        {
            LoginFailed?.Invoke("Could not store the new player data");
        });
    }

    private void OnLoginError(PlayFabError error)
    {
        Debug.LogWarning("PlayFab login failed: " + error.GenerateErrorReport());
        LoginFailed?.Invoke(error.GenerateErrorReport());
    }

    /// <summary>
    /// Fills C_PlayerManager's player data from the account, key by key as
    /// C_PlayerManager.LoadPlayerDataLocally does from the local prefs. Returns the data to store
    /// for the parts the account does not hold yet (the local load writes those back too).
    /// </summary>
    private Dictionary<string, string> LoadPlayerData(GetPlayerCombinedInfoResultPayload payload, string displayName)
    {
        D_PlayerData playerData = C_PlayerManager.Instance.playerData;
        Dictionary<string, UserDataRecord> data = payload.UserData ?? new Dictionary<string, UserDataRecord>();
        Dictionary<string, string> defaults = new Dictionary<string, string>();
        string value;

        if (!string.IsNullOrEmpty(displayName))
        {
            playerData.PlayerName = displayName;
        }

        if (TryGetText(data, KEY_HEROES, out value))
            playerData.PlayerHeroes = JsonUtility.FromJson<PD_AllHeroCollections>(value);
        else
            defaults.Add(KEY_HEROES, JsonUtility.ToJson(playerData.PlayerHeroes));

        if (TryGetText(data, KEY_DECK, out value))
        {
            playerData.CurrentDeck = JsonUtility.FromJson<PD_CurrentDeck>(value);
            playerData.CurrentDeckCost = C_PlayerManager.Instance.CurrentDeckCost(playerData.CurrentDeck.currentDeckHeroes);
        }
        else
            defaults.Add(KEY_DECK, JsonUtility.ToJson(playerData.CurrentDeck));

        if (TryGetText(data, KEY_CHEST_LIST, out value))
            playerData.ChestOwned = JsonUtility.FromJson<PD_ChestOwned>(value);
        else
            defaults.Add(KEY_CHEST_LIST, JsonUtility.ToJson(playerData.ChestOwned));

        if (TryGetText(data, KEY_CROWN_CHEST, out value))
            playerData.CrownChestData = JsonUtility.FromJson<PD_CrownChest>(value);
        else
            defaults.Add(KEY_CROWN_CHEST, JsonUtility.ToJson(playerData.CrownChestData));

        if (TryGetText(data, KEY_SHOP_HEROES, out value))
            playerData.ShopHeroesData = JsonUtility.FromJson<PD_ShopHeroesInfo>(value);
        else
            defaults.Add(KEY_SHOP_HEROES, JsonUtility.ToJson(playerData.ShopHeroesData));

        int number;
        if (TryGetInt(data, KEY_EXP, out number))
        {
            playerData.PlayerExperience = number;
            playerData.PlayerLevelOnLogin = D_AllStaticDatas.ExpToLevel(playerData.PlayerExperience);
        }

        if (TryGetInt(data, KEY_GOLD, out number))
        {
            playerData.PlayerGold = number;
        }

        if (TryGetStatistic(payload.PlayerStatistics, STAT_HIGHEST_TROPHY, out number))
        {
            playerData.PlayerHighestTrophy = number;
        }

        if (TryGetStatistic(payload.PlayerStatistics, STAT_TROPHY, out number))
        {
            playerData.PlayerTrophies = number;
        }

        if (TryGetInt(data, KEY_GEM, out number))
        {
            playerData.PlayerGems = number;
        }

        if (TryGetText(data, KEY_CONSUMABLES, out value))
        {
            playerData.PlayerConsumables = JsonUtility.FromJson<PD_Consumables>(value);
        }

        if (TryGetInt(data, KEY_TUTORIAL, out number))
        {
            playerData.TutorialProgress = number;
        }

        //Penalty
        if (TryGetInt(data, KEY_GAME_FINISHED, out number))
        {
            playerData.GameFinished = number;
        }

        if (data.ContainsKey(KEY_LAST_GAME) && data[KEY_LAST_GAME] != null)
        {
            playerData.LastGameDetails = data[KEY_LAST_GAME].Value;
        }

        //Additional stats
        if (TryGetText(data, KEY_ADDITIONAL_INFO, out value))
        {
            playerData.PlayerAddInfo = JsonUtility.FromJson<PD_AdditionalInfo>(value);
        }

        //Daily event
        if (TryGetText(data, KEY_EVENT_PROGRESS, out value))
        {
            playerData.PlayerEventProgress = JsonUtility.FromJson<PD_EventProgress>(value);
        }

        //Leaderboard rewards waiting in the inventory
        List<LeaderboardRewardInfos> rewards = new List<LeaderboardRewardInfos>();
        if (payload.UserInventory != null)
        {
            foreach (ItemInstance item in payload.UserInventory)
            {
                rewards.Add(new LeaderboardRewardInfos(item.ItemId, item.ItemInstanceId));
            }
        }
        playerData.AllLeaderboardRewards = rewards;

        return defaults;
    }

    private static bool TryGetText(Dictionary<string, UserDataRecord> data, string key, out string value)
    {
        value = null;
        if (data.TryGetValue(key, out UserDataRecord record) && record != null && !string.IsNullOrEmpty(record.Value))
        {
            value = record.Value;
            return true;
        }

        return false;
    }

    private static bool TryGetInt(Dictionary<string, UserDataRecord> data, string key, out int value)
    {
        value = 0;
        return TryGetText(data, key, out string text) &&
               int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    private static bool TryGetStatistic(List<StatisticValue> statistics, string name, out int value)
    {
        value = 0;
        if (statistics == null)
        {
            return false;
        }

        foreach (StatisticValue statistic in statistics)
        {
            if (statistic.StatisticName == name)
            {
                value = statistic.Value;
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Player data
    /// <summary>
    /// Sets the player's display name; a taken or invalid name reports PlayFab's message.
    /// </summary>
    public void UpdatePlayerName(string playerName, Action onSuccess, Action<string> onError)
    {
        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = playerName
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, result =>
        {
            onSuccess?.Invoke();
        }, error =>
        {
            Debug.LogWarning("Display name not set: " + error.GenerateErrorReport());
            onError?.Invoke(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Stores user data; friends may read it (public).
    /// </summary>
    public void UpdatePlayerData(Dictionary<string, string> updateData, Action onSuccess, Action onFail)
    {
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = updateData,
            Permission = UserDataPermission.Public
        };
        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            onSuccess?.Invoke();
        }, error =>
        {
            Debug.LogWarning("Player data not saved: " + error.GenerateErrorReport());
            onFail?.Invoke();
        });
    }

    public void UpdatePlayerData(string key, string value, Action onSuccess, Action onFail)
    {
        UpdatePlayerData(new Dictionary<string, string> { { key, value } }, onSuccess, onFail);
    }

    /// <summary>
    /// Runs one of the title's CloudScript functions; a script error counts as a failure.
    /// </summary>
    public void ExecuteServerScript(string functionName, object args, Action onSuccess, Action onFail)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = functionName,
            FunctionParameter = args,
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            if (result.Error != null)
            {
                Debug.LogWarning("CloudScript " + functionName + " failed: " + result.Error.Error + " - " + result.Error.Message);
                onFail?.Invoke();
                return;
            }

            onSuccess?.Invoke();
        }, error =>
        {
            Debug.LogWarning("CloudScript " + functionName + " not run: " + error.GenerateErrorReport());
            onFail?.Invoke();
        });
    }
    #endregion

    #region Title data
    /// <summary>
    /// Reads the daily event from the title data and hands its hero id and end time to onResult.
    /// When there is no event, or it cannot be read, onResult is not called and the loading popup
    /// is hidden.
    /// </summary>
    public void GetTitleData(Action<string, string> onResult)
    {
        GetTitleDataRequest request = new GetTitleDataRequest
        {
            Keys = new List<string> { TITLE_DAILY_EVENT }
        };
        PlayFabClientAPI.GetTitleData(request, result =>
        {
            DailyEventData dailyEvent = null;
            if (result.Data != null && result.Data.TryGetValue(TITLE_DAILY_EVENT, out string json) && !string.IsNullOrEmpty(json))
            {
                try
                {
                    dailyEvent = JsonUtility.FromJson<DailyEventData>(json);
                }
                catch (Exception exception)
                {
                    Debug.LogWarning("Daily event not readable: " + exception.Message);
                }
            }

            if (dailyEvent == null || string.IsNullOrEmpty(dailyEvent.id) || string.IsNullOrEmpty(dailyEvent.endTime))
            {
                Debug.LogWarning("No daily event in the title data");
                HideLoadingPopUp();
                return;
            }

            onResult?.Invoke(dailyEvent.id, dailyEvent.endTime);
        }, error =>
        {
            Debug.LogWarning("Title data not read: " + error.GenerateErrorReport());
            HideLoadingPopUp();
        });
    }

    private void HideLoadingPopUp()
    {
        if (C_GameManager.Instance != null)
        {
            C_GameManager.Instance.SetActiveLoadingPopUp(false);
        }
    }
    #endregion

    #region Leaderboard
    /// <summary>
    /// The top players by trophies.
    /// </summary>
    public void GetPlayerLeaderboard(Action<GetLeaderboardResult> onSuccess, Action<PlayFabError> onFail)
    {
        GetLeaderboardRequest request = new GetLeaderboardRequest
        {
            StatisticName = STAT_TROPHY,
            StartPosition = 0,
            MaxResultsCount = LEADERBOARD_SIZE,
            ProfileConstraints = new PlayerProfileViewConstraints { ShowDisplayName = true }
        };
        PlayFabClientAPI.GetLeaderboard(request, result =>
        {
            onSuccess?.Invoke(result);
        }, error =>
        {
            Debug.LogWarning("Leaderboard not read: " + error.GenerateErrorReport());
            onFail?.Invoke(error);
        });
    }

    /// <summary>
    /// Uses up a leaderboard reward item so it is not offered again, credits its gold or gems,
    /// and drops it from the player's reward list.
    /// </summary>
    public void GiveLeaderboardRewards(string itemInstanceId, Action onSuccess, Action onFail)
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), inventoryResult =>
        {
            ItemInstance reward = null;
            if (inventoryResult.Inventory != null)
            {
                reward = inventoryResult.Inventory.Find(item => item.ItemInstanceId == itemInstanceId);
            }

            if (reward == null)
            {
                Debug.LogWarning("Leaderboard reward not in the inventory: " + itemInstanceId);
                RemoveLeaderboardReward(itemInstanceId);
                onFail?.Invoke();
                return;
            }

            ConsumeItemRequest request = new ConsumeItemRequest
            {
                ItemInstanceId = itemInstanceId,
                ConsumeCount = reward.RemainingUses.HasValue && reward.RemainingUses.Value > 0 ? reward.RemainingUses.Value : 1
            };
            PlayFabClientAPI.ConsumeItem(request, consumeResult =>
            {
                LeaderboardRewardInfo rewardInfo = D_AllStaticDatas.GetLeaderboardRewardInfo(reward.ItemId);
                switch (rewardInfo.rewardType)
                {
                    case RewardType.GOLD:
                        C_PlayerManager.Instance.playerData.PlayerGold += rewardInfo.rewardAmount;
                        break;
                    case RewardType.GEM:
                        C_PlayerManager.Instance.playerData.PlayerGems += rewardInfo.rewardAmount;
                        break;
                }
                C_PlayerManager.Instance.SaveGoldAndGem(true, null, null);
                if (MainMenuPanel.RefreshPlayerUI != null)
                    MainMenuPanel.RefreshPlayerUI(false);
                RemoveLeaderboardReward(itemInstanceId);
                onSuccess?.Invoke();
            }, error =>
            {
                Debug.LogWarning("Leaderboard reward not consumed: " + error.GenerateErrorReport());
                onFail?.Invoke();
            });
        }, error =>
        {
            Debug.LogWarning("Inventory not read: " + error.GenerateErrorReport());
            onFail?.Invoke();
        });
    }

    private void RemoveLeaderboardReward(string itemInstanceId)
    {
        if (C_PlayerManager.Instance == null || C_PlayerManager.Instance.playerData == null ||
            C_PlayerManager.Instance.playerData.AllLeaderboardRewards == null)
        {
            return;
        }

        C_PlayerManager.Instance.playerData.AllLeaderboardRewards.RemoveAll(reward => reward.rewardInstanceId == itemInstanceId);
    }
    #endregion

    #region Friends
    public void GetFriendList(Action<List<PlayFab.ClientModels.FriendInfo>> onSuccess, Action<PlayFabError> onFail)
    {
        GetFriendsListRequest request = new GetFriendsListRequest
        {
            ProfileConstraints = new PlayerProfileViewConstraints { ShowDisplayName = true }
        };
        PlayFabClientAPI.GetFriendsList(request, result =>
        {
            onSuccess?.Invoke(result.Friends ?? new List<PlayFab.ClientModels.FriendInfo>());
        }, error =>
        {
            Debug.LogWarning("Friend list not read: " + error.GenerateErrorReport());
            onFail?.Invoke(error);
        });
    }

    public void AddByDisplayNameFriend(string displayName, Action<AddFriendResult> onSuccess, Action<PlayFabError> onFail)
    {
        AddFriendRequest request = new AddFriendRequest
        {
            FriendTitleDisplayName = displayName
        };
        PlayFabClientAPI.AddFriend(request, result =>
        {
            onSuccess?.Invoke(result);
        }, error =>
        {
            Debug.LogWarning("Friend not added: " + error.GenerateErrorReport());
            onFail?.Invoke(error);
        });
    }

    public void RemoveFriend(string friendPlayFabId, Action<RemoveFriendResult> onSuccess, Action<PlayFabError> onFail)
    {
        RemoveFriendRequest request = new RemoveFriendRequest
        {
            FriendPlayFabId = friendPlayFabId
        };
        PlayFabClientAPI.RemoveFriend(request, result =>
        {
            onSuccess?.Invoke(result);
        }, error =>
        {
            Debug.LogWarning("Friend not removed: " + error.GenerateErrorReport());
            onFail?.Invoke(error);
        });
    }

    /// <summary>
    /// A friend's experience (user data) and trophies (statistic), handed back with the friend's id.
    /// </summary>
    public void GetFriendData(string friendPlayFabId, Action<string, GetPlayerCombinedInfoResult> onSuccess, Action<PlayFabError> onFail)
    {
        GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = friendPlayFabId,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserData = true,
                UserDataKeys = new List<string> { KEY_EXP },
                GetPlayerStatistics = true,
                PlayerStatisticNames = new List<string> { STAT_TROPHY }
            }
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request, result =>
        {
            onSuccess?.Invoke(friendPlayFabId, result);
        }, error =>
        {
            Debug.LogWarning("Friend data not read: " + error.GenerateErrorReport());
            onFail?.Invoke(error);
        });
    }
    #endregion
}
