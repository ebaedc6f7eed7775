/*
 * Runs online matches over Photon. It connects with the player's id as the user id, finds or
 * creates a two-player room, and swaps deck, level, name and trophy data with the opponent by RPC.
 * It also relays challenge commands through Photon Chat. In ranked search, FindMatch starts the
 * search, then OnPhotonRandomJoinFailed and ReFindMatch widen a trophy window on each try until a
 * room is created. Meanwhile IEnStartMatchMaking or IEnStartFriendlyMatch polls roomJoined and
 * opponentDataGet every frame until both are set or time runs out. Private flags, written by
 * Photon callbacks and RPCs and read by coroutines, carry the match state.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon.Chat;
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;



public class MatchmakingManager : PunBehaviour, IChatClientListener
{
    #region Inspector variables
    [SerializeField]
    private bool enableNetwork = true;
    [SerializeField]
    private bool findMatchBasedOnRank;
    [SerializeField]
    private int trophiesThreshold = 40;
    /// <summary>
    /// Subtracted from PlayerTrophies once per call to DeductPlayerTrophy, which runs whenever
    /// ApplyPenalty runs.
    /// </summary>
    public int trophyDeductAmount = 25;
    /// <summary>
    /// Seeds _currentTrophyRange when matchmaking starts, and StartDisconnectTimer adds it again
    /// after increaseRangeWaitTime seconds.
    /// </summary>
    public int trophyIncrementPerFind = 10;

    public int increaseRangeWaitTime = 2;
    /// <summary>
    /// Seconds the matchmaking coroutines keep polling before they disconnect; it is counted down
    /// by Time.deltaTime, so it follows scaled game time.
    /// </summary>
    [SerializeField]
    private float timeoutDuration;

    [SerializeField]
    private GameObject connectionFailPanel;
    [SerializeField]
    private GameObject disconnectedPanel;
    [SerializeField]
    private GameObject lastGameDisconnectPanel;
    [SerializeField]
    private GameObject reconnectPanel;
    [SerializeField]
    private GameObject waitingPanel;

    /// <summary>
    /// Limit that OnDisconnectedFromPhoton compares _currentCounter against; the counter only grows
    /// while no match is found and the search is not cancelled.
    /// </summary>
    public int findMatchCounter = 5;
    #endregion
    public List<ConsumablesInfo> otherPlayerConsumablesInfos { get; set; }
    public DeckInfo otherPlayerDeck { get; set; }
    public int otherPlayerLevel { get; set; }
    public string otherPlayerName { get; set; }
    public int otherPlayerTrophies { get; set; }
    /// <summary>
    /// True only when this client is in a room and the opponent's RPC data has arrived. Both
    /// matchmaking coroutines set opponentDataGet afterwards, so from then on this value equals
    /// roomJoined.
    /// </summary>
    public bool matchFound { get { return roomJoined && opponentDataGet; } }
    public MatchmakingPanel matchmakingPanel { get; set; }
    public ConsumableType myChosenType { get; set; }
    public ConsumableType otherChoosenType { get; set; }
    public bool selfDisconnected { get; set; }
    public bool otherDisconnected { get; set; }



    private int _currentTrophyRange;
    private int _currentCounter;
    private int _currentTry;
    /// <summary>
    /// Half-width of the trophy window for each try index. FindMatch reads index 0 and ReFindMatch
    /// reads indexes up to numberOfTries - 1, so the array needs at least numberOfTries entries.
    /// </summary>
    [SerializeField]
    private int[] matchmakeTreshold;
    /// <summary>
    /// Once _currentTry reaches this count, OnPhotonRandomJoinFailed stops searching and creates a
    /// ranked room of its own.
    /// </summary>
    [SerializeField]
    private int numberOfTries;
    /// <summary>
    /// True when this client joins a room that already exists and false when it creates one.
    /// OnJoinedRoom uses it so the joiner sends its data on entry, while the creator waits for
    /// OnPhotonPlayerConnected.
    /// </summary>
    private bool randomRoomFound;
    private bool roomJoined;
    private bool opponentDataGet;
    private bool otherFinishLoading;
    private bool otherReady;
    private bool otherConsumableGet;
    /// <summary>
    /// PlayerPrefs key written by SetGameFinish, holding 1 or 0.
    /// </summary>
    private const string GAME_END_KEY = "GameEnd";

    // has another friendly room created or not
    private bool isFriendly = false;

    private Coroutine _increaseTrophyPoolRoutine;
    /// <summary>
    /// Kept as the enumerator itself so StopFriendlyGame can stop exactly the run that
    /// StartFriendlyGame started.
    /// </summary>
    private IEnumerator friendlyMatchCoroutine;

    /// <summary>
    /// Decides how OnPhotonJoinRoomFailed reacts. FindMatch sets Start and StartFriendlyGame sets
    /// Friendly.
    /// </summary>
    [HideInInspector]
    public ConnectionType theConnectionType;

    /// <summary>
    /// Set only by the chat callbacks OnConnected and OnDisconnected; the Photon connect callbacks
    /// check it so they do not start a second chat connection.
    /// </summary>
    private bool chatClientConnected;
    private ChatClient chatClient;

    public static bool inMatch;
    /// <summary>
    /// While true, IEnStartMatchMaking skips FindMatch, and neither StartDisconnectTimer nor
    /// OnDisconnectedFromPhoton treats a missing match as a search failure.
    /// </summary>
    public bool cancelFindMatch = false;

    private PhotonView myPhotonView;

    public static MatchmakingManager instance;

    /// <summary>
    /// Keeps one persistent instance across scenes. Any later copy destroys its own GameObject and
    /// returns before it touches the network or subscribes to sceneLoaded.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        instance = this;

        myPhotonView = GetComponent<PhotonView>();
        // A fixed view id gives the view the same id on both clients, and Photon routes RPCs by
        // view id. Without it, the RPCs sent from this class would not reach the matching
        // component on the other side.
        myPhotonView.viewID = 999;

        if (!PhotonNetwork.connected)
        {
            // Custom authentication sends the player id as the username. The same id becomes the
            // Photon user id and nickname, and other clients address this player through it. The
            // "0.1" argument is the game version, and only clients with the same version share
            // rooms.
            PhotonNetwork.autoJoinLobby = true;
            PhotonNetwork.AuthValues = new AuthenticationValues();
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
            PhotonNetwork.playerName = C_PlayFabManager.playFabId.Value;
            PhotonNetwork.AuthValues.UserId = C_PlayFabManager.playFabId.Value;
            PhotonNetwork.AuthValues.AddAuthParameter("username", C_PlayFabManager.playFabId.Value);
            PhotonNetwork.ConnectUsingSettings("0.1");
        }

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once on the single kept instance. If GameFinished is not 1, the last match
        // was left without ending, so the penalty is applied now.
        if (!LastGameEnded())
        {
            ApplyPenalty();
        }
    }

    private void Update()
    {
        // The chat client only sends and receives, and fires its callbacks, when Service is
        // called, so it is pumped every frame.
        if (chatClient != null) { chatClient.Service(); }
    }


    private void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        // On each return to the main menu, the match flags are cleared and the friend list
        // reloads. If the Photon link was lost, it reconnects with the same settings as Awake.
        if (string.Equals(_scene.name, "01_MainMenuScene"))
        {
            inMatch = false;
            selfDisconnected = otherDisconnected = false;
            StartCoroutine(IEnWaitAndLoadFriendList(false));
            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                PhotonNetwork.autoJoinLobby = true;
                PhotonNetwork.AuthValues = new AuthenticationValues();
                PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
                PhotonNetwork.playerName = C_PlayFabManager.playFabId.Value;
                PhotonNetwork.AuthValues.UserId = C_PlayFabManager.playFabId.Value;
                PhotonNetwork.AuthValues.AddAuthParameter("username", C_PlayFabManager.playFabId.Value);
                PhotonNetwork.ConnectUsingSettings("0.1");
            }
        }
    }

    private void OnApplicationQuit()
    {
        if (chatClient != null) { chatClient.Disconnect(); }
    }

    #region Photon Callbacks
    public override void OnUpdatedFriendList()
    {
        base.OnUpdatedFriendList();
        C_SocialManager.Instance.OnFriendListUpdate();
    }

    /// <summary>
    /// Photon calls this when no open room matched the random join. It counts a try, and then
    /// either waits and retries with a wider window or creates a room that others can find.
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        randomRoomFound = false;
        // In the ranked branch, these options are used only in the create path; the retry path
        // ignores them.
        RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 2, IsOpen = true, IsVisible = true };

        _currentTry++;
        if (findMatchBasedOnRank)
        {
            if (_currentTry < numberOfTries)
            {
                StartCoroutine(ReFindMatch());
            }
            else
            {
                // Publishing the creator's trophies under C0, and listing C0 for the lobby, lets
                // other clients' SQL filters in ReFindMatch and FindMatch match this room.
                roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "C0", C_PlayerManager.Instance.playerData.PlayerTrophies } };
                roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0" };
                TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
                // The room name joins the current UTC+8 time value to the player id, which keeps
                // names from different players or moments apart.
                PhotonNetwork.CreateRoom(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8Long().ToString() + C_PlayFabManager.playFabId.Value, roomOptions, sqlLobby);
            }
        }
        else
        {
            // Without ranking, the room is created with Photon's default options and no trophy
            // property.
            PhotonNetwork.CreateRoom(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8Long().ToString() + C_PlayFabManager.playFabId.Value);
        }
    }

    /// <summary>
    /// Retries the SQL-lobby random join one second later, with the window for the current try. For
    /// example, with 500 trophies and a window of 40, the filter is "(C0 &gt; 460 AND C0 &lt;
    /// 540)"; both bounds are exclusive, so rooms at exactly 460 or 540 do not match.
    /// </summary>
    private IEnumerator ReFindMatch()
    {
        yield return new WaitForSeconds(1f);
        // Marks this client as a joiner, so OnJoinedRoom sends its data if the retry succeeds.
        randomRoomFound = true;

        TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
        int playerTrophies = C_PlayerManager.Instance.playerData.PlayerTrophies;
        string min = (playerTrophies - matchmakeTreshold[_currentTry]).ToString();
        string max = (playerTrophies + matchmakeTreshold[_currentTry]).ToString();
        string sqlLobbyFilter = "(C0 > " + min + " AND C0 < " + max + ")";

        PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, sqlLobby, sqlLobbyFilter, null);
    }

    /// <summary>
    /// A failed join by name ends the wait for an opponent. A friendly attempt stops its coroutine
    /// and shows the cancelled message, and a start attempt costs trophies through ApplyPenalty.
    /// </summary>
    void OnPhotonJoinRoomFailed()
    {
        C_ChallengeManager.Instance.ToggleWaitingForOpponent(false);

        switch (theConnectionType)
        {
            case ConnectionType.Friendly:
                StopFriendlyGame();
                C_ChallengeManager.Instance.OpenMessageWindow(I2.Loc.ScriptLocalization.Get("ChallengePanel/Cancelled"));
                break;
            case ConnectionType.Start:
                ApplyPenalty();
                break;
        }

    }

    /// <summary>
    /// StopAllCoroutines ends every coroutine running on this behaviour, including the matchmaking
    /// waits and IEnPVPWait. A timeout sets selfDisconnected, which also ends the ready and
    /// consumable waits.
    /// </summary>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log(string.Concat("Connection fail(", cause.ToString(), ")."));
        StopAllCoroutines();
        C_SocialManager.Instance.OnDisconnected();
        if ((cause == DisconnectCause.DisconnectByClientTimeout) || (cause == DisconnectCause.DisconnectByServerTimeout))
        {
            selfDisconnected = true;
        }
    }

    /// <summary>
    /// The matchmaking panel is closed before the connection-failure panel is shown.
    /// </summary>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        if (matchmakingPanel != null) { matchmakingPanel.ClosePanel(); }
        connectionFailPanel.gameObject.SetActive(true);
    }

    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        if (chatClient != null) chatClient.Disconnect();

        // Disconnects are counted only while a search is in progress and has not been cancelled.
        if (!matchFound && !cancelFindMatch)
        {
            _currentCounter++;
            if (_currentCounter > findMatchCounter)
            {
                return;
            }
        }

        
    }

    /// <summary>
    /// The chat client is created once and reused, then connected to the ASIA region. Its user id
    /// is the player id, so SendCommand can address other players by their id.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        if (connectionFailPanel.activeInHierarchy) { connectionFailPanel.SetActive(false); }

        if (!chatClientConnected)
        {
            if (chatClient == null)
            {
                chatClient = new ChatClient(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
            }

            chatClient.ChatRegion = "ASIA";
            chatClient.Connect("YOUR_PHOTON_CHAT_APP_ID", "1.0",
                new ExitGames.Client.Photon.Chat.AuthenticationValues(C_PlayFabManager.playFabId.Value));
        }
    }

    /// <summary>
    /// Repeats the chat setup from OnConnectedToMaster, because the lobby may be joined without
    /// that path having connected chat.
    /// </summary>
    public override void OnJoinedLobby()
    {
        if (connectionFailPanel.activeInHierarchy) { connectionFailPanel.SetActive(false); }

        if (!chatClientConnected)
        {
            if (chatClient == null)
            {
                chatClient = new ChatClient(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
            }

            chatClient.ChatRegion = "ASIA";
            chatClient.Connect("YOUR_PHOTON_CHAT_APP_ID", "1.0",
                new ExitGames.Client.Photon.Chat.AuthenticationValues(C_PlayFabManager.playFabId.Value));
        }
    }

    /// <summary>
    /// Only the joining side sends here; the room creator sends from OnPhotonPlayerConnected. With
    /// two players, each side sends its data exactly once.
    /// </summary>
    public override void OnJoinedRoom()
    {
        isFriendly = true;
        roomJoined = true;
        if (randomRoomFound == true)
        {
            // if already have room, send data when joined the room
            SendSelfDataToOther();
        }
    }

    /// <summary>
    /// Runs on the side already in the room. Once the second player arrives, the room is hidden
    /// from lobby listings so random search no longer offers it, and this side sends its data.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        roomJoined = true;
        PhotonNetwork.room.IsVisible = false;
        PhotonNetwork.room.IsOpen = true;

        // when someone join, send data to him
        SendSelfDataToOther();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("Discconnect...");
        base.OnPhotonPlayerDisconnected(otherPlayer);
        otherDisconnected = true;
    }

    /// <summary>
    /// Creates a hidden room named after the player id. It can only be reached by name, which is
    /// what JoinRoom does for the invited friend.
    /// </summary>
    public void CreateNewRoom()
    {
        isFriendly = true;
        randomRoomFound = false;
        RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 2, IsOpen = true, IsVisible = false };
        PhotonNetwork.CreateRoom(C_PlayFabManager.playFabId.Value, roomOptions, null);
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Marks this side as the joiner, so OnJoinedRoom sends its data once the join by name
    /// succeeds.
    /// </summary>
    public void JoinRoom(string _roomName)
    {
        isFriendly = true;
        randomRoomFound = true;
        PhotonNetwork.JoinRoom(_roomName);
    }

    #endregion

    private void StopTrophyRangeRoutine()
    {
        if (_increaseTrophyPoolRoutine != null)
        {
            StopCoroutine(_increaseTrophyPoolRoutine);
        }
    }

    /// <summary>
    /// Resets the try count and begins the search. In ranked mode it tries the try-0 window first,
    /// and on failure OnPhotonRandomJoinFailed takes over.
    /// </summary>
    private void FindMatch()
    {
        isFriendly = false;
        randomRoomFound = true;
        _currentTry = 0;
        theConnectionType = ConnectionType.Start;
        if (findMatchBasedOnRank)
        {
            TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
            int pts = C_PlayerManager.Instance.playerData.PlayerTrophies;
            string min = (pts - matchmakeTreshold[_currentTry]).ToString();
            string max = (pts + matchmakeTreshold[_currentTry]).ToString();
            string sqlLobbyFilter = "(C0 > " + min + " AND C0 < " + max + ")";

            PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, sqlLobby, sqlLobbyFilter, null);
        }
        else
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    /// <summary>
    /// Rejoins by name the room stored as LastGameDetails.
    /// </summary>
    public void FindSpecificMatch()
    {
        isFriendly = false;
        randomRoomFound = true;
        PhotonNetwork.JoinRoom(LastGameDetails());
    }

    /// <summary>
    /// Shows the disconnect-penalty panel and deducts trophies.
    /// </summary>
    void ApplyPenalty()
    {
        lastGameDisconnectPanel.SetActive(true);
        DeductPlayerTrophy();
    }

    /// <summary>
    /// After the wait, the trophy range grows. If there is still no match and the search was not
    /// cancelled, the client disconnects from Photon.
    /// </summary>
    IEnumerator StartDisconnectTimer()
    {
        yield return new WaitForSeconds(increaseRangeWaitTime);
        _currentTrophyRange += trophyIncrementPerFind;

        if (!matchFound && !cancelFindMatch)
        {
            PhotonNetwork.Disconnect();
        }
    }



    /// <summary>
    /// Sends this player's deck, consumables, level, name and trophies to the other client's
    /// RPCReceiveOtherData.
    /// </summary>
    void SendSelfDataToOther()
    {
        StopTrophyRangeRoutine();
        C_PlayerManager pm = C_PlayerManager.Instance;
        List<ConsumablesInfo> myConsumables = pm.playerData.PlayerConsumables.consumablesList;
        DeckInfo myDeck = new DeckInfo();
        string myName = pm.playerData.PlayerName;
        int myLevel = pm.playerData.PlayerLevelOnLogin;

        // Empty slots are counted out first, so the array holds only real heroes. It is then
        // filled from the end: for the deck [A, NOHERO, B], the count is 2, A goes to index 1 and
        // B to index 0.
        int cardCount = pm.playerData.CurrentDeck.currentDeckHeroes.Count;
        int cardsCount = 0;
        foreach (HeroId myHeroId in pm.playerData.CurrentDeck.currentDeckHeroes)
        {
            if (myHeroId != HeroId.HERO_ID_NOHERO) cardsCount++;
        }
        myDeck.cards = new CardInfo[cardsCount];
        for (int i = 0; i < cardCount; i++)
        {
            if (pm.playerData.CurrentDeck.currentDeckHeroes[i] != HeroId.HERO_ID_NOHERO)
            {

                CardInfo myCard = new CardInfo();
                myCard.heroId = pm.playerData.CurrentDeck.currentDeckHeroes[i];
                myCard.level = pm.playerData.GetHeroDataByHeroId(myCard.heroId).heroLevel;
                myDeck.cards[cardsCount - 1] = myCard;
                cardsCount--;
            }
        }

        string myDeckinfo = JsonUtility.ToJson(myDeck);
        // Each consumable is written as JSON followed by '|', for example "{a}|{b}|". The receiver
        // splits on '|' and drops empty entries, so the trailing separator adds no entry. A '|'
        // inside a value would split it.
        string consumableInfo = string.Empty;
        for (int i = 0; i < myConsumables.Count; i++)
        {
            consumableInfo = consumableInfo + JsonUtility.ToJson(myConsumables[i]) + "|";
        }
        myPhotonView.RPC("RPCReceiveOtherData", PhotonTargets.Others,
            myDeckinfo, consumableInfo, myLevel, myName, pm.playerData.PlayerTrophies);
    }

    /// <summary>
    /// Setting GameFinished to 1 makes LastGameEnded report true afterwards, so the same penalty is
    /// not applied again.
    /// </summary>
    void DeductPlayerTrophy()
    {
        if (C_PlayerManager.Instance != null)
        {
            C_PlayerManager.Instance.playerData.PlayerTrophies -= trophyDeductAmount;
            C_PlayerManager.Instance.playerData.GameFinished = 1;
            C_PlayerManager.Instance.SavePlayerPenalty(false);
        }
    }

    public void SetGameFinish(bool _ended)
    {
        PlayerPrefs.SetInt(GAME_END_KEY, (_ended ? 1 : 0));
    }

    public void ReportFinishLoad()
    {
        myPhotonView.RPC("RPCReportFinishLoad", PhotonTargets.Others);
    }

    /// <summary>
    /// Returns false without sending when not connected, so the caller can tell the signal was not
    /// delivered.
    /// </summary>
    public bool ReportReady()
    {
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            return false;
        }
        myPhotonView.RPC("RPCReportReady", PhotonTargets.Others);
        return true;
    }

    public void ReportChoosenConsumable(ConsumableType _type)
    {
        myPhotonView.RPC("RPCReceiveOtherChoosenConsumable", PhotonTargets.Others, (int)_type);
    }

    public ConsumableType RetrieveChosenConsumable()
    {
        return myChosenType;
    }

    public void BackToMainAfterDisconnected()
    {
        if (Locator.AudioManager != null) { Locator.AudioManager.StopMusic(); }
        StartCoroutine(C_GameManager.Instance.SwitchScene("01_MainMenuScene",
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0, .5f, 1)));
    }

    public bool LastGameEnded()
    {
        return (C_PlayerManager.Instance.playerData.GameFinished == 1);
    }

    /// <summary>
    /// Returns "NoRoom" when not in a room.
    /// </summary>
    public string GetRoomName()
    {
        return PhotonNetwork.room != null ? PhotonNetwork.room.Name : "NoRoom";
    }

    public string LastGameDetails()
    {
        return C_PlayerManager.Instance.playerData.LastGameDetails;
    }

    public void StopFriendlyGame()
    {
        if (friendlyMatchCoroutine != null)
        {
            StopCoroutine(friendlyMatchCoroutine);
            friendlyMatchCoroutine = null;
        }
    }

    /// <summary>
    /// Stops any earlier friendly run first, so only one IEnPVPWait drives the friendly flow at a
    /// time.
    /// </summary>
    public void StartFriendlyGame()
    {
        StopFriendlyGame();
        friendlyMatchCoroutine = IEnPVPWait();
        theConnectionType = ConnectionType.Friendly;
        StartCoroutine(friendlyMatchCoroutine);
    }

    IEnumerator IEnWaitAndLoadFriendList(bool _showLoading = true)
    {
        // Waits until no S_LoadingTransition exists before loading the friend list.
        yield return new WaitUntil(() => { return FindObjectOfType<S_LoadingTransition>() == null; });
        C_SocialManager.Instance.LoadFriendList(_showLoading);
    }

    /// <summary>
    /// Resets all per-match flags, starts FindMatch, then polls once per frame. For example, a
    /// timeoutDuration of 10 at 60 frames per second gives about 600 checks. On timeout it
    /// disconnects, and it always ends with opponentDataGet forced true.
    /// </summary>
    public IEnumerator IEnStartMatchMaking()
    {
        if (enableNetwork)
        {
            _currentTrophyRange = trophyIncrementPerFind; _currentCounter = 0;
            cancelFindMatch = false;
            roomJoined = false;
            opponentDataGet = false;
            otherFinishLoading = false;
            otherReady = false;
            otherConsumableGet = false;
            otherChoosenType = ConsumableType.NO_CONSUMABLE;
            selfDisconnected = false;
            otherDisconnected = false;
            float waitime = timeoutDuration;

            if (!matchFound && !cancelFindMatch) { FindMatch(); }
            while ((!roomJoined || !opponentDataGet) && waitime > 0)
            {
                waitime -= Time.deltaTime;
                yield return null;
            }
            if (waitime <= 0)
            {
                PhotonNetwork.Disconnect();
            }

            // Forcing this true means matchFound now depends only on roomJoined.
            opponentDataGet = true;
            StopTrophyRangeRoutine();
            if (Locator.AudioManager != null) { Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_FoundMatch); }
        }
        else { yield return new WaitForSeconds(0.5f); }

        // The try count is reset for the next search.
        _currentTry = 0;
    }

    /// <summary>
    /// Works like IEnStartMatchMaking but never starts a search; the room has to come from
    /// CreateNewRoom or JoinRoom.
    /// </summary>
    public IEnumerator IEnStartFriendlyMatch()
    {
        if (enableNetwork)
        {
            _currentTrophyRange = trophyIncrementPerFind; _currentCounter = 0;
            cancelFindMatch = false;
            roomJoined = false;
            opponentDataGet = false;
            otherFinishLoading = false;
            otherReady = false;
            otherConsumableGet = false;
            otherChoosenType = ConsumableType.NO_CONSUMABLE;
            selfDisconnected = false;
            otherDisconnected = false;
            float waitime = timeoutDuration;

            while ((!roomJoined || !opponentDataGet) && waitime > 0)
            {
                waitime -= Time.deltaTime;
                yield return null;
            }
            if (waitime <= 0)
            {
                PhotonNetwork.Disconnect();
            }

            opponentDataGet = true;
            StopTrophyRangeRoutine();
            if (Locator.AudioManager != null) { Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_FoundMatch); }
        }
        else { yield return new WaitForSeconds(0.5f); }
        Debug.Log("match making end");
    }

    /// <summary>
    /// Waits until RPCReportReady arrives, or until either side's disconnect flag forces the loop
    /// to end. The waiting panel it shows is hidden only at the end of IEnAddOtherConsumable.
    /// </summary>
    public IEnumerator IEnWaitOtherReady()
    {
        waitingPanel.SetActive(true);
        while (!otherReady)
        {
            if (otherDisconnected || selfDisconnected)
            {
                otherReady = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits for the opponent's consumable choice, or for a disconnect, and then hides the waiting
    /// panel.
    /// </summary>
    public IEnumerator IEnAddOtherConsumable()
    {
        while (!otherConsumableGet)
        {
            if (selfDisconnected || otherDisconnected)
            {
                otherConsumableGet = true;
            }
            yield return null;
        }
        waitingPanel.SetActive(false);
    }

    /// <summary>
    /// Waits for the friendly match handshake, builds this player's deck the same way as
    /// SendSelfDataToOther, and fills the opponent side before loading the battle scene.
    /// </summary>
    IEnumerator IEnPVPWait()
    {
        MatchmakingManager mmManager = instance;
        if (mmManager != null)
        {
            yield return mmManager.StartCoroutine(mmManager.IEnStartFriendlyMatch());
        }

        C_PlayerManager manager = C_PlayerManager.Instance;

        DeckInfo player1Deck = new DeckInfo();
        string player1Name = manager.playerData.PlayerName;
        int player1Trophy = manager.playerData.PlayerTrophies;
        int player1Level = manager.PlayerLevel;
        List<ConsumablesInfo> player1ConsumableInfo = manager.playerData.PlayerConsumables.consumablesList;
        int playerDataCardCount = manager.playerData.CurrentDeck.currentDeckHeroes.Count;

        int cardsCount = 0;
        foreach (HeroId myHeroId in manager.playerData.CurrentDeck.currentDeckHeroes)
        {
            if (myHeroId != HeroId.HERO_ID_NOHERO) cardsCount++;
        }
        player1Deck.cards = new CardInfo[cardsCount];
        for (int i = 0; i < playerDataCardCount; i++)
        {
            if (manager.playerData.CurrentDeck.currentDeckHeroes[i] != HeroId.HERO_ID_NOHERO)
            {

                CardInfo myCard = new CardInfo();
                myCard.heroId = manager.playerData.CurrentDeck.currentDeckHeroes[i];
                myCard.level = manager.playerData.GetHeroDataByHeroId(myCard.heroId).heroLevel;
                player1Deck.cards[cardsCount - 1] = myCard;
                cardsCount--;
            }
        }

        // The AI profile is fetched every time, because the battle board receives it either way.
        SO_AISettings aiSettings = D_AllStaticDatas.GetRandomAiProfile(player1Trophy);
        DeckInfo player2Deck; string player2Name;
        int player2Level, player2Trophy;
        // If the connection dropped during the wait, the opponent data is taken from the AI
        // profile instead of from the RPC data.
        if (PhotonNetwork.connected)
        {
            player2Deck = mmManager.otherPlayerDeck;
            player2Name = mmManager.otherPlayerName;
            player2Level = mmManager.otherPlayerLevel;
            player2Trophy = mmManager.otherPlayerTrophies;
        }
        else
        {
            player2Deck = aiSettings.aiDeck;
            // Random.Range with integers excludes its upper bound, so the index always falls
            // inside the name pool when the pool is not empty.
            player2Name = aiSettings.aiNamePool[Random.Range(0, aiSettings.aiNamePool.Length)];
            player2Level = (int)aiSettings.aiLevel;
            player2Trophy = G_FormulaOne.GetAiTrophyValue(player1Trophy, D_AllStaticDatas.GetAiTrophyRandomRange());
        }
        // The friendly battle board gets no opponent consumables and a zero reward and penalty.
        List<ConsumablesInfo> player2ConsumableInfo = null;
        BattleReward reward = new BattleReward()
        {
            coinGain = 0,
            trophyGain = 0,
            chestRarity = ChestRarity.NONE
        };
        BattlePenalty penalty = new BattlePenalty()
        {
            trophyLoss = 0
        };
        // The battle area comes from the dimensionIndex of a PVPPanel found in the scene.
        BattleBoard board = C_GameManager.Instance.GenerateBattleBoard(
            (AreaId)GameObject.FindObjectOfType<PVPPanel>().dimensionIndex,
            player1Deck, player1ConsumableInfo, player1Level, player1Trophy, player1Name,
            player2Deck, player2ConsumableInfo, player2Level, player2Trophy, player2Name,
            reward, penalty, aiSettings);
        C_GameManager.Instance.battleBoard = board;

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(C_GameManager.Instance.SwitchScene("10_BattleScreen", 
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0, .5f, 1)));
        // Counted as soon as the scene switch starts.
        C_GameManager.Instance.GamePlayed++;
    }

    public bool GetRoomJoined()
    {
        return roomJoined;
    }

    #region Photon
    [PunRPC]
    void RPCReportReady()
    {
        otherReady = true;
    }

    [PunRPC]
    void RPCReportFinishLoad()
    {
        otherFinishLoading = true;
    }

    /// <summary>
    /// Rebuilds the opponent data sent by SendSelfDataToOther and sets opponentDataGet, which
    /// together with roomJoined ends the matchmaking wait loops.
    /// </summary>
    [PunRPC]
    void RPCReceiveOtherData(string _deckInfo, string _consumableInfo,
        int _playerLevel, string _playerName, int _trophies)
    {
        DeckInfo dInfo = JsonUtility.FromJson<DeckInfo>(_deckInfo);
        List<ConsumablesInfo> cInfo = new List<ConsumablesInfo>();
        string[] list = _consumableInfo.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < list.Length; i++)
        {
            cInfo.Add(JsonUtility.FromJson<ConsumablesInfo>(list[i]));
        }

        otherPlayerConsumablesInfos = cInfo;
        otherPlayerDeck = dInfo;
        otherPlayerLevel = _playerLevel;
        otherPlayerName = _playerName;
        otherPlayerTrophies = _trophies;
        opponentDataGet = true;
    }

    [PunRPC]
    void RPCReceiveOtherChoosenConsumable(int _type)
    {
        otherChoosenType = (ConsumableType)_type;
        otherConsumableGet = true;
    }

    /// <summary>
    /// When the other client calls this, this side replies with the consumable it recorded for that
    /// client. RPCReceiveMyGoddamnConsumable on the other client then stores it as that client's
    /// own choice.
    /// </summary>
    [PunRPC]
    void RPCReceiveMyChosenConsumable()
    {
        myPhotonView.RPC("RPCReceiveMyGoddamnConsumable", PhotonTargets.Others, (int)otherChoosenType);
    }

    [PunRPC]
    void RPCReceiveMyGoddamnConsumable(int myType)
    {
        myChosenType = (ConsumableType)myType;
    }

    #region Challange Section
    /// <summary>
    /// Challenge commands go as JSON in a private chat message to the target's user id, which is
    /// the player id.
    /// </summary>
    public void SendCommand(ChallengeCommandData _data, string _target)
    {
        chatClient.SendPrivateMessage(_target, JsonUtility.ToJson(_data), false);

    }
    #endregion

    #region Callback
    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Clearing the flag lets the next Photon connect callback reconnect the chat client.
    /// </summary>
    public void OnDisconnected()
    {
        chatClientConnected = false;
    }

    public void OnConnected()
    {
        chatClientConnected = true;
    }

    public void OnChatStateChange(ChatState state)
    {
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
    }

    /// <summary>
    /// Messages sent under this player's own id are skipped. All others are passed as a raw string
    /// to C_ChallengeManager.
    /// </summary>
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        if (sender.Equals(C_PlayFabManager.playFabId.Value))
        {
            return;
        }
        Debug.Log(sender + "<=[" + channelName + "]" + message);
        C_ChallengeManager.Instance.OnCommandReceived((string)message);
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public void OnUnsubscribed(string[] channels)
    {
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
    }
    #endregion
    #endregion
}
