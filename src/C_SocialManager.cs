/*
 * Loads the player's friend list from PlayFab, asks Photon which of those friends are online,
 * fetches each friend's level and trophy count, and rebuilds the friend tabs under tabParent.
 * LoadFriendList calls PlayFab, and OnFriendListLoaded fills friendList keyed by PlayFab id and
 * passes those ids to Photon. OnFriendListUpdate then copies online state into friendList and
 * starts IEnInitializeFriendList, which requests each friend's data; OnFriendInfoGet sorts each
 * reply into the online or offline list. The loadingFriendList flag and the loadingGO overlay are
 * shared across these steps and are cleared when a load ends, fails or disconnects. SetTabParent
 * must be called before a load rebuilds the UI.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using I2.Loc;

public class C_SocialManager : MonoBehaviour
{
    //---Singleton---
    private static C_SocialManager _instance;
    public static C_SocialManager Instance { get { return _instance; } }
    //---Singleton---
    [Header("Prefab")]
    [SerializeField] Transform onlineTab;
    [SerializeField] Transform offlineTab;
    [SerializeField] SocialTab socialTabOnline;
    [SerializeField] SocialTab socialTabOffline;
    [SerializeField] GameObject loadingGOPrefab;
    private Transform tabParent;
    private GameObject loadingGO;
    private bool infoGet = true;

    private System.Collections.Generic.Dictionary<string, Friend> friendList;
    private bool loadingFriendList = false;

    private Friend friendSelected;
    private string nameSelected;
    private System.Collections.Generic.List<Friend> onlineFriend;
    private System.Collections.Generic.List<Friend> offlineFriend;

    private void Awake()
    {
        // Only the first instance survives; any later copy, such as one in a reloaded scene,
        // destroys its whole GameObject.
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void SetTabParent(Transform _transform) { tabParent = _transform; }
    public void SetFriendSelected(Friend _friendSelected = null) { friendSelected = _friendSelected; }
    public void SetNameSelected(string _nameSelected) { nameSelected = _nameSelected; }

    #region Load Friend List
    public void LoadFriendList(bool _showLoading = true)
    {
        // Ignores a request while a load is running, so two loads never rebuild the tabs at once.
        if (loadingFriendList)
            return;
        // Passing false keeps the overlay hidden, though the load still runs.
        if (loadingGO == null && _showLoading) loadingGO = Instantiate(loadingGOPrefab);
        loadingFriendList = true;
        C_PlayFabManager.Instance.GetFriendList(OnFriendListLoaded, OnFriendListLoadFailed);
    }

    public void AddFriend()
    {
        loadingGO = Instantiate(loadingGOPrefab);
        C_PlayFabManager.Instance.AddByDisplayNameFriend(nameSelected, OnFriendAdded, OnFriendAddFailed);
    }

    public void RemoveFriend()
    {
        C_PlayFabManager.Instance.RemoveFriend(friendSelected.playFabId, OnFriendRemoved, OnFailed);
    }

    public void OnFriendListLoaded(System.Collections.Generic.List<PlayFab.ClientModels.FriendInfo> _friends)
    {
        // With no friends, the Photon lookup is skipped and only the two empty section headers are
        // shown.
        if (_friends.Count == 0)
        {
            Debug.Log("Im FA, I have no friend");
            friendList = new System.Collections.Generic.Dictionary<string, Friend>();
            while (tabParent.childCount > 0)
            {
                Transform child = tabParent.GetChild(0);
                // Detaching before Destroy makes childCount drop at once; Destroy alone is
                // deferred to the end of the frame, so this loop would never end.
                child.SetParent(null);
                Destroy(child.gameObject);
            }
            //แปะแค่ Tab ว่าง
            Instantiate(onlineTab, tabParent);
            Instantiate(offlineTab, tabParent);

            Destroy(loadingGO);

            loadingFriendList = false;
            return;
        }
        friendList = new System.Collections.Generic.Dictionary<string, Friend>();
        onlineFriend = new System.Collections.Generic.List<Friend>();
        offlineFriend = new System.Collections.Generic.List<Friend>();

        string[] tempList = new string[_friends.Count];
        for (int i = 0; i < _friends.Count; i++)
        {
            PlayFab.ClientModels.FriendInfo tempFriend = _friends[i];
            tempList[i] = tempFriend.FriendPlayFabId;
            // Dictionary.Add throws if PlayFab returns the same id twice.
            friendList.Add(tempFriend.FriendPlayFabId, new Friend(tempFriend));
        }

        // The PlayFab ids are passed as Photon friend names, so each name that comes back can be
        // used as a key into friendList. If the request cannot be sent, the load ends here;
        // otherwise it continues in OnFriendListUpdate.
        if (!PhotonNetwork.FindFriends(tempList)) { Debug.Log("Failed to find friends"); Destroy(loadingGO); loadingFriendList = false; };
    }

    public void OnFriendListLoadFailed(PlayFabError _error)
    {
        if (loadingGO != null)
        {
            Destroy(loadingGO);
        }
        Debug.Log("Fail to load friend list");
        loadingFriendList = false;
    }
    #endregion

    #region Add and Remove Friend
    public void OnFriendAdded(AddFriendResult _result)
    {
        Destroy(loadingGO);
        FindObjectOfType<SocialPanel>().ToggleAddFriendSuccess(true);
    }

    public void OnFriendAddFailed(PlayFabError _error)
    {
        if (_error.Error == PlayFabErrorCode.UserAlreadyAdded || _error.Error == PlayFabErrorCode.UsersAlreadyFriends)
        {
            FindObjectOfType<SocialPanel>().ToggleAddFriendFailed(true, string.Format(ScriptLocalization.Get("SocialPanel/AddFail/PlayerAldAdded", false, 0), nameSelected));
        }
        else
        {
            FindObjectOfType<SocialPanel>().ToggleAddFriendFailed(true, ScriptLocalization.Get("SocialPanel/AddFail/PlayerNone", false, 0));
        }
        Destroy(loadingGO);
    }
    #endregion

    #region Friend List Call Back
    public void OnFriendInfoGet(string _playFabId, GetPlayerCombinedInfoResult _result)
    {
        var info = _result.InfoResultPayload;
        //Level
        int exp = info.UserData.ContainsKey("PlayerExp") ? int.Parse(info.UserData["PlayerExp"].Value) : 0;
        int level = D_AllStaticDatas.ExpToLevel(exp);

        //Trophy
        int trophy = 3000;
        for (int i = 0; i < info.PlayerStatistics.Count; i++)
        {
            if (string.Equals(info.PlayerStatistics[i].StatisticName, "PlayerSavedTrophy"))
            {
                trophy = info.PlayerStatistics[i].Value;
                break;
            }
        }
        // The id must be a key that OnFriendListLoaded stored; an unknown id throws
        // KeyNotFoundException.
        Friend tempFriend = friendList[_playFabId];
        tempFriend.level = level;
        tempFriend.trophy = trophy;
        //sort friend list
        if (tempFriend.isOnline)
        {
            onlineFriend.Add(tempFriend);
        }
        else
        {
            offlineFriend.Add(tempFriend);
        }
        infoGet = true;
    }

    public void OnFriendRemoved(RemoveFriendResult _result)
    {
        LoadFriendList();
    }

    public void OnFriendRemoveFailrd(PlayFabError _error)
    {
        LoadFriendList();
    }

    public void OnFriendListUpdate()
    {
        // Each Photon name is a PlayFab id from OnFriendListLoaded; a name missing from friendList
        // would throw here.
        for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
        {
            FriendInfo tempFriend = PhotonNetwork.Friends[i];
            friendList[tempFriend.Name].isOnline = tempFriend.IsOnline;
            friendList[tempFriend.Name].isPlaying = tempFriend.IsInRoom;
        }

        StartCoroutine(IEnInitializeFriendList(PhotonNetwork.Friends.ToArray()));
    }

    public void OnFailed(PlayFabError error)
    {
        infoGet = true;
        Debug.LogWarning("PlayFabError: " + error.Error + " - " + error.ErrorMessage);
    }

    /// <summary>
    /// Always clears the load state. The rest only acts when a loading object exists, that is, when a load was still in progress.
    /// </summary>
    public void OnDisconnected()
    {
        loadingFriendList = false;
        if (loadingGO != null)
        {
            Debug.Log("Disconnected in social");
            Destroy(loadingGO);
            C_PlayerManager.Instance.DisconnectedLogic();
        }
    }
    #endregion

    public bool InFriendList(string _playFabId)
    {
        return friendList.ContainsKey(_playFabId);
    }
    public string GetFriendName(string _playFabId)
    {
        if (friendList.ContainsKey(_playFabId))
            return friendList[_playFabId].displayName;
        return null;
    }
    private System.Collections.IEnumerator IEnWaitforFriendList()
    {
        yield return new WaitUntil(() => PhotonNetwork.Friends != null);

        for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
        {
            FriendInfo tempFriend = PhotonNetwork.Friends[i];
            friendList[tempFriend.Name].isOnline = tempFriend.IsOnline;
            friendList[tempFriend.Name].isPlaying = tempFriend.IsInRoom;
        }

        StartCoroutine(IEnInitializeFriendList(PhotonNetwork.Friends.ToArray()));
    }

    private System.Collections.IEnumerator IEnInitializeFriendList(FriendInfo[] idList)
    {
        int getCount = 0;//สร้าง barrier ขึ้นมาจำกัดจำนวน thread เพื่อให้แต่ละ thread เข้าถึง resource ได้ครบ
        for (int i = 0; i < idList.Length; i++)
        {
            infoGet = false;
            getCount++;
            // Each callback decrements getCount before it handles the reply, whether the request
            // succeeded or failed, so the waits below always see the reply counted.
            C_PlayFabManager.Instance.GetFriendData(idList[i].Name, (string _msg, GetPlayerCombinedInfoResult _data) => { getCount--; OnFriendInfoGet(_msg, _data); }, (PlayFabError _err) => { getCount--; OnFailed(_err); });
            // Keeps at most five requests in flight. For example, with 8 friends, requests 1 to 5
            // go out at once; after the fifth, getCount is 5, so the loop waits until one reply
            // brings it down to 4.
            yield return new WaitUntil(() => getCount < 5);
        }

        // Waits until every reply has come back, so both lists are complete before the UI is
        // built.
        yield return new WaitUntil(() => getCount <= 0);

        while (tabParent.childCount > 0)
        {
            Transform child = tabParent.GetChild(0);
            child.SetParent(null);
            Destroy(child.gameObject);
        }
        Instantiate(onlineTab, tabParent);
        // Sorts by display name before the tabs are created, so the rows appear in alphabetical
        // order under the online header.
        onlineFriend = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(onlineFriend, x => x.displayName));
        for (int i = 0; i < onlineFriend.Count; i++)
        {
            SocialTab temp = Instantiate(socialTabOnline, tabParent);
            temp.SetupOnline(onlineFriend[i]);
        }
        // The offline header is created after all online rows, so the two sections stay in order
        // under tabParent.
        Instantiate(offlineTab, tabParent);
        offlineFriend = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(offlineFriend, x => x.displayName));
        for (int i = 0; i < offlineFriend.Count; i++)
        {
            SocialTab temp = Instantiate(socialTabOffline, tabParent);
            temp.SetUpOffLine(offlineFriend[i]);
        }

        Destroy(loadingGO);

        // This is the normal end of a load; LoadFriendList accepts a new request only after this
        // point.
        loadingFriendList = false;
    }
}

/// <summary>
/// Friend data for one entry in the friend list. The id and name come from PlayFab. isOnline and
/// isPlaying are set from Photon, and level and trophy are filled in later by OnFriendInfoGet.
/// </summary>
[System.Serializable]
public class Friend
{
    public bool isOnline;
    public bool isPlaying;
    public string playFabId;
    public string displayName;
    public int trophy;
    public int level;

    /// <summary>
    /// isPlaying, trophy and level keep their default values of false and 0 until later updates.
    /// </summary>
    public Friend(PlayFab.ClientModels.FriendInfo _info)
    {
        isOnline = false;

        playFabId = _info.FriendPlayFabId;
        displayName = _info.TitleDisplayName;

    }
}
