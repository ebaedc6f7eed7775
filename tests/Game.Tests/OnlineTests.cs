/*
 * Plays the game's online parts against RemoteClient players: random and ranked matchmaking, the
 * timeout into an AI battle, cancelling a search, the trophy penalty for an unfinished match,
 * friend challenges sent as JSON over private chat, and the battle's RPCs, streams and
 * disconnects. Tests log in with StartLoggedIn, and the RemoteClients act as the other player by
 * creating or joining rooms, sending RPCs on fixed view ids and streaming values. Assertions cover
 * what each client received and the game's scenes, panels and battle board. StartOnlineBattle runs
 * the whole matchmaking and consumable pick, so the battle tests begin with the clock running.
 */
using System.Collections.Generic;
using System.Reflection;
using PhotonStandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Online play over the Photon stand-in: a RemoteClient takes the other player's part (matchmaking, the friend
/// challenge over chat, the battle's RPCs and streams, disconnects).
/// </summary>
public class OnlineTests : GameTest
{
    private const string Pvp = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/PVPPanel/";
    private const string Matchmaking = "RootUI/MatchmakingPanel/";
    /// <summary>
    /// Photon view id that carries the matchmaking RPCs in both directions.
    /// </summary>
    private const int MatchmakingView = 999;
    /// <summary>
    /// Bob's two-card deck in the game's JSON; AssertOnlineBoard expects it back as LAZYLARVAE then
    /// PLATYPUSREX.
    /// </summary>
    private const string BobDeck = "{\"cards\":[{\"heroId\":3,\"level\":2},{\"heroId\":5,\"level\":3}]}";

    private static bool Shown(string path)
    {
        GameObject go = Engine.Find(path);
        return go != null && go.activeInHierarchy;
    }

    private static string TextAt(string path)
    {
        return Find<Text>(path).text;
    }

    /// <summary>The other player's answer to the game's RPCReceiveOtherData: deck, consumables, level, name, trophies.</summary>
    private static void SendBobsData(RemoteClient bob, int trophies = 3150)
    {
        // The arguments follow RPCReceiveOtherData's order: deck JSON, consumable string, level 4,
        // name, and trophies, which default to 3150.
        bob.SendRpc(MatchmakingView, "RPCReceiveOtherData", PhotonTargets.Others, BobDeck,
            "{\"consumableType\":3,\"consumableAmount\":2,\"consumableUnlock\":true}|", 4, "Bob", trophies);
    }

    private static RpcRecord LastRpc(RemoteClient client, string method)
    {
        // FindLast judges a repeated call by its latest arguments; the result is null when the
        // method never arrived.
        return client.ReceivedRpcs.FindLast(r => r.MethodName == method);
    }

    private static void SetRanked()
    {
        // findMatchBasedOnRank is private, so reflection sets it on the running MatchmakingManager
        // to make the next search ranked.
        typeof(MatchmakingManager).GetField("findMatchBasedOnRank", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(MatchmakingManager.instance, true);
    }

    private static void AssertOnlineBoard(int trophies)
    {
        // players[1] is the other player's side; the check covers the control type, Bob's level 4,
        // the given trophies and his two heroes in order.
        PlayerAssets other = C_GameManager.Instance.battleBoard.players[1];
        Assert.Equal(ControlPanelType.ONLINE, other.controlType);
        Assert.Equal("Bob", (string)other.playerName);
        Assert.Equal(4, (int)other.playerLevel);
        Assert.Equal(trophies, (int)other.playerTrophy);
        Assert.Equal(new[] { HeroId.LAZYLARVAE, HeroId.PLATYPUSREX }, System.Array.ConvertAll(other.playerDeck.cards, c => c.heroId));
    }

    [Fact]
    public void RandomMatchJoinsTheWaitingPlayer_ExchangesDecksLevelsAndNames_AndStartsTheOnlineBattle()
    {
        StartLoggedIn(3200);
        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2 }));

        Engine.Click(Pvp + "BattleButton");
        Assert.True(Shown(Matchmaking + "AreaName"));
        Assert.Equal("Dimension 1", TextAt(Matchmaking + "AreaName"));
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 2f));
        // Without ranked search, the game joins Bob's waiting room rather than opening its own.
        Assert.Equal("bobs-room", PhotonNetwork.room.Name);
        object[] mine = LastRpc(bob, "RPCReceiveOtherData").Args;
        DeckInfo myDeck = JsonUtility.FromJson<DeckInfo>((string)mine[0]);
        // The deck sent counts only real heroes, skipping HERO_ID_NOHERO slots. The other
        // arguments must be level 1, Tester and 3200 trophies.
        Assert.Equal(C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes.FindAll(h => h != HeroId.HERO_ID_NOHERO).Count, myDeck.cards.Length);
        Assert.Equal(new object[] { 1, "Tester", 3200 }, new[] { mine[2], mine[3], mine[4] });

        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
        Assert.Equal(AreaId.DIMENSION_1, C_GameManager.Instance.battleBoard.areaId);
        // Photon stays connected into the battle.
        Assert.True(PhotonNetwork.connected);
    }

    [Fact]
    public void RankedSearchWidensTheTrophyRange_ThenOpensItsOwnRoomThatARankedPlayerFinds()
    {
        StartLoggedIn(3200);
        SetRanked();
        // Ranked rooms are listed in an SQL lobby with the trophy count as custom property C0,
        // which is exposed to the lobby so that searches can filter on it.
        TypedLobby sql = new TypedLobby("myLobby", LobbyType.SqlLobby);
        RemoteClient far = RemoteClient.Connect("Far", "FAR");
        Assert.True(far.CreateRoom("far-room", new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", 3500 } },
            CustomRoomPropertiesForLobby = new[] { "C0" } }, sql));
        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", 3330 } },
            CustomRoomPropertiesForLobby = new[] { "C0" } }, sql));

        // ±40 and ±80 miss Bob's 3330; the third try (±160) finds him, never the room at 3500.
        Engine.Click(Pvp + "BattleButton");
        // Worked: 3200±40 spans 3160–3240 and ±80 spans 3120–3280, both short of 3330, while ±160
        // reaches 3360, which takes in 3330 but not 3500. The third try must come after 1.9 s and
        // before 3.1 s.
        Assert.False(StepUntil(() => PhotonNetwork.room != null, 1.9f));
        Assert.True(StepUntil(() => PhotonNetwork.room != null, 1.2f));
        Assert.Equal("bobs-room", PhotonNetwork.room.Name);
        SendBobsData(bob, 3330);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3330);
    }

    [Fact]
    public void RankedSearchWithNoRoomInRange_OpensARoomWithItsTrophies_ThatTheOtherPlayerJoins()
    {
        StartLoggedIn(3200);
        SetRanked();
        TypedLobby sql = new TypedLobby("myLobby", LobbyType.SqlLobby);
        Engine.Click(Pvp + "BattleButton");
        Assert.True(StepUntil(() => PhotonNetwork.room != null, 4f));
        // With no room in range, the game opens its own room, and its C0 holds the player's 3200
        // trophies.
        Assert.Equal(3200, PhotonNetwork.room.CustomProperties["C0"]);

        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        // Bob's queries show the room is listed by that value: C0 above 3250 finds nothing, and
        // the band from 3150 to 3250 finds it.
        Assert.False(bob.JoinRandomRoom("C0 > 3250", sql));
        Assert.True(bob.JoinRandomRoom("C0 > 3150 AND C0 < 3250", sql));
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 1f));
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
    }

    [Fact]
    public void WithNobodyOnlineTheSearchTimesOutIntoTheAIBattle()
    {
        StartLoggedIn(3200);
        Engine.Click(Pvp + "BattleButton");
        // A room is open within a second, yet no battle starts for 14.5 s; the AI battle then
        // begins within 3 more seconds, disconnected from Photon, against Oogly Bot.
        Assert.True(StepUntil(() => PhotonNetwork.room != null, 1f));
        Assert.False(StepUntil(() => ActiveScene == "10_BattleScreen", 14.5f));
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 3f));
        Assert.False(PhotonNetwork.connected);
        PlayerAssets other = C_GameManager.Instance.battleBoard.players[1];
        Assert.Equal(ControlPanelType.AI, other.controlType);
        Assert.Equal("Oogly Bot", (string)other.playerName);
    }

    [Fact]
    public void TheTopAreaSearchesToo_AndCancelStopsTheSearchAndFreesTheBattleButton()
    {
        StartLoggedIn(5200);
        // 5200 trophies select index 5, the last area, which still searches online.
        Assert.Equal(5, Find<PVPPanel>(Pvp.TrimEnd('/')).dimensionIndex);
        Engine.Click(Pvp + "BattleButton");
        Assert.Equal("Dimension 5", TextAt(Matchmaking + "AreaName"));
        // While a search runs, the battle button is disabled, so a second search cannot start.
        Assert.False(Find<Button>(Pvp + "BattleButton").interactable);
        Assert.True(StepUntil(() => PhotonNetwork.room != null, 2f));

        // The cancel button sits under Hero or under Hint, depending on which one shows, so the
        // test clicks whichever is visible.
        Engine.Click(Shown(Matchmaking + "Hero/CancelButton") ? Matchmaking + "Hero/CancelButton" : Matchmaking + "Hint/CancelButton");
        Assert.False(Shown(Matchmaking + "AreaName"));
        Assert.True(Find<Button>(Pvp + "BattleButton").interactable);
        Assert.True(StepUntil(() => PhotonNetwork.room == null, 1f));
        // After the cancel the menu holds for 16 s, longer than the 14.5 s timeout above, so the
        // cancelled search never falls into an AI battle; Photon stays connected.
        Assert.False(StepUntil(() => ActiveScene != "01_MainMenuScene", 16f));
        Assert.True(PhotonNetwork.connected);

        // A new search after the cancel finds Bob.
        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2 }));
        Engine.Click(Pvp + "BattleButton");
        Assert.True(Shown(Matchmaking + "AreaName"));
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 2f));
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        Assert.Equal(AreaId.DIMENSION_5, C_GameManager.Instance.battleBoard.areaId);
    }

    [Fact]
    public void AMatchLeftUnfinishedCostsTheTrophyPenaltyOnTheNextStart_Once()
    {
        string me = StartLoggedIn(3200);
        Engine.Click(Pvp + "BattleButton");
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 20f));
        // The battle marks the match unfinished on the server when it starts.
        Assert.True(StepUntil(() => PlayFab.PlayFabStandIn.GetUserData(me, "IsGameFinished") == "0", 10f));

        // The game is closed mid-match and started again.
        RelaunchToTheMenu();
        // On the next start the panel shows and 25 trophies are taken: 3200 becomes 3175 locally,
        // in the server statistic and on the profile button, and IsGameFinished is set back to 1.
        Assert.True(Shown("MatchmakingManager/LastGameDisconnectPanel"));
        Assert.Equal(3175, (int)C_PlayerManager.Instance.playerData.PlayerTrophies);
        Assert.Equal(3175, PlayFab.PlayFabStandIn.GetStatistic(me, "PlayerSavedTrophy"));
        Assert.Equal("1", PlayFab.PlayFabStandIn.GetUserData(me, "IsGameFinished"));
        Assert.Equal("3175", TextAt(Pvp + "ProfileButton/TrophyBG/Text"));

        // A second relaunch finds IsGameFinished at 1, so no panel shows and no further trophies
        // are lost.
        RelaunchToTheMenu();
        Assert.False(Shown("MatchmakingManager/LastGameDisconnectPanel"));
        Assert.Equal(3175, PlayFab.PlayFabStandIn.GetStatistic(me, "PlayerSavedTrophy"));
    }

    private const string Social = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/SocialPanel/";
    private const string Challenge = "ChallengeManager/";

    /// <summary>Bob is a PlayFab player, the tester's friend, online in Photon's lobby and chat.</summary>
    private static RemoteClient StartWithFriendBob(out string me, out string bobId)
    {
        // Bob's Photon user id is his PlayFabId. Challenge rooms in these tests are named by the
        // challenger's id, so the two must agree.
        string id = PlayFab.PlayFabStandIn.CreatePlayer("Bob", new Dictionary<string, int> { { "PlayerSavedTrophy", 3150 } });
        bobId = id;
        RemoteClient bob = RemoteClient.Connect("Bob", id);
        me = StartLoggedIn(3200);
        PlayFab.PlayFabStandIn.AddFriend(me, bobId);
        Engine.Click("RootUI/BottomMainMenuPanel/ToggleGroup/SocialButton");
        // Returns once Bob's row appears in the online section of the friend list.
        Assert.True(StepUntil(() => Engine.Find(Social + "FriendList/Viewport/Content/P_SocialTabOnline(Clone)") != null, 5f));
        return bob;
    }

    private static void SendCommand(RemoteClient from, string to, string command)
    {
        // A command travels as a private chat message holding ChallengeCommandData JSON: the
        // sender's user id and the command word.
        from.SendChatPrivateMessage(to, JsonUtility.ToJson(new ChallengeCommandData { sender = from.UserId, command = command }));
    }

    /// <summary>The commands the game sent to the client (Photon Chat also echoes the client's own messages).</summary>
    private static List<ChallengeCommandData> Commands(RemoteClient client)
    {
        List<ChallengeCommandData> list = new List<ChallengeCommandData>();
        foreach (ChatMessageRecord message in client.ReceivedPrivateMessages)
        {
            // Messages from the client itself are echoes of its own sends; skipping them leaves
            // only the game's commands, in the order received.
            if (message.Sender != client.UserId)
            {
                list.Add(JsonUtility.FromJson<ChallengeCommandData>((string)message.Message));
            }
        }
        return list;
    }

    private static string LastCommand(RemoteClient client)
    {
        List<ChallengeCommandData> list = Commands(client);
        // Null while the game has sent the client nothing.
        return list.Count == 0 ? null : list[list.Count - 1].command;
    }

    private static void ChallengeBobFromTheFriendList()
    {
        string invite = Social + "FriendList/Viewport/Content/P_SocialTabOnline(Clone)/InviteButton";
        // The invite button is awaited, and if it never shows, the failure message names what was
        // missing.
        Assert.True(StepUntil(() => Shown(invite), 5f), "no invite button on Bob's row");
        Engine.Click(invite);
    }

    [Fact]
    public void ChallengingAFriend_SendsTheInvite_AndTheAcceptedChallengeStartsAFriendlyBattle()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);
        ChallengeBobFromTheFriendList();
        // Challenging shows the waiting panel with its cancel button, and invite is the first
        // command Bob receives, sent with the player's id.
        Assert.True(Shown(Challenge + "WaitingForOpponent/CancelButton"));
        Assert.True(StepUntil(() => LastCommand(bob) == "invite", 1f));
        Assert.Equal(me, Commands(bob)[0].sender);

        // Bob takes 8 of his 10 s, then accepts as the game does: the reply, then the challenger's room by the
        // challenger's id.
        Assert.False(StepUntil(() => ActiveScene != "01_MainMenuScene" || !Shown(Challenge + "WaitingForOpponent"), 8f));
        // Accept hides the waiting panel. Bob then joins the room named by the player's id, and
        // LastError explains a failed join.
        SendCommand(bob, me, "accept");
        Assert.True(StepUntil(() => !Shown(Challenge + "WaitingForOpponent/CancelButton"), 1f));
        Assert.True(bob.JoinRoom(me), bob.LastError);
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 1f));
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
        // A friendly battle carries no trophy gain or loss, and the connection type is Friendly.
        Assert.Equal(0, (int)C_GameManager.Instance.battleBoard.reward.trophyGain);
        Assert.Equal(0, (int)C_GameManager.Instance.battleBoard.penalty.trophyLoss);
        Assert.Equal(ConnectionType.Friendly, MatchmakingManager.instance.theConnectionType);
    }

    [Fact]
    public void AFriendsChallengeShowsThePrompt_AcceptJoinsTheirRoomAndStartsTheFriendlyBattle()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);
        // Bob's challenge room is hidden from random matchmaking and named by his own id;
        // accepting has to lead there.
        Assert.True(bob.CreateRoom(bobId, new RoomOptions { MaxPlayers = 2, IsVisible = false }));
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        Assert.Equal("Bob challenges you to a battle!", TextAt(Challenge + "AcceptChallenge/Text"));
        // The countdown starts at 10.
        Assert.Equal("10", TextAt(Challenge + "AcceptChallenge/CountDown"));

        Engine.Click(Challenge + "AcceptChallenge/AcceptButton");
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 1f));
        // Accepting both replies accept to Bob and joins the room named after Bob's id.
        Assert.Equal("accept", LastCommand(bob));
        Assert.Equal(bobId, PhotonNetwork.room.Name);
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
        Assert.Equal(0, (int)C_GameManager.Instance.battleBoard.reward.trophyGain);
    }

    [Fact]
    public void ChallengeRejectedByTapOrTimeout_CancelledByEitherSide_AndInvitesFromStrangers()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);

        // Bob's invite is turned down by a tap, then by letting the 10 s run out.
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        // Rejecting by tap closes the prompt and sends reject.
        Engine.Click(Challenge + "AcceptChallenge/RejectButton");
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        Assert.True(StepUntil(() => LastCommand(bob) == "reject", 1f));
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        // After 5 s the countdown reads 5. The rest of the 10 s runs out within 5.5 s more, and
        // the timeout sends a second reject, which makes two commands.
        Engine.Step(5f);
        Assert.Equal("5", TextAt(Challenge + "AcceptChallenge/CountDown"));
        Assert.True(StepUntil(() => !Shown(Challenge + "AcceptChallenge"), 5.5f));
        Assert.True(StepUntil(() => Commands(bob).Count == 2, 1f));
        Assert.Equal("reject", LastCommand(bob));

        // Bob cancels his invite while the prompt is up.
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        // Bob's cancel closes the prompt and tells the player. Stepping 11 s afterwards, longer
        // than the countdown, checks that no late reject is sent: the count stays at 2.
        SendCommand(bob, me, "cancel");
        Assert.True(StepUntil(() => !Shown(Challenge + "AcceptChallenge"), 1f));
        Assert.Equal("The challenge was cancelled.", TextAt(Challenge + "MessageWindow/Text"));
        Engine.Click(Challenge + "MessageWindow/CloseButton");
        Assert.False(Shown(Challenge + "MessageWindow"));
        Engine.Step(11f);
        Assert.Equal(2, Commands(bob).Count);

        // The player's challenge is rejected by Bob: the room is left and the player told.
        ChallengeBobFromTheFriendList();
        // The player's invite is the third command Bob receives; Bob's reject then makes the game
        // leave its room and hide the waiting panel.
        Assert.True(StepUntil(() => LastCommand(bob) == "invite" && PhotonNetwork.room != null, 1f));
        SendCommand(bob, me, "reject");
        Assert.True(StepUntil(() => PhotonNetwork.room == null, 1f));
        Assert.False(Shown(Challenge + "WaitingForOpponent"));
        Assert.Equal("Your friend declined the challenge.", TextAt(Challenge + "MessageWindow/Text"));
        Engine.Click(Challenge + "MessageWindow/CloseButton");

        // The player cancels a challenge: Bob is told and the room is left.
        Engine.Step(1f);
        ChallengeBobFromTheFriendList();
        // The new invite brings the count to 4. Cancel then sends cancel as the fifth command and
        // leaves the room without changing scene.
        Assert.True(StepUntil(() => Commands(bob).Count == 4 && PhotonNetwork.room != null, 1f));
        Engine.Click(Challenge + "WaitingForOpponent/CancelButton");
        Assert.False(Shown(Challenge + "WaitingForOpponent"));
        Assert.True(StepUntil(() => LastCommand(bob) == "cancel", 1f));
        Assert.True(StepUntil(() => PhotonNetwork.room == null, 1f));
        Assert.Equal("01_MainMenuScene", ActiveScene);

        // A stranger's invite gets "invalid", which tells the stranger's game.
        RemoteClient eve = RemoteClient.Connect("Eve", "EVE");
        // Eve is not on the friend list, so her invite is answered with invalid and no prompt
        // shows.
        SendCommand(eve, me, "invite");
        Assert.True(StepUntil(() => LastCommand(eve) == "invalid", 1f));
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        SendCommand(bob, me, "invalid");
        // An invalid command received by the game shows the message about not being on the friend
        // list.
        Assert.True(StepUntil(() => Shown(Challenge + "MessageWindow"), 1f));
        Assert.Equal("You are not on this player's friend list.", TextAt(Challenge + "MessageWindow/Text"));
    }

    [Fact]
    public void AcceptingAChallengeWhoseRoomIsGoneTellsThePlayerAndStaysInTheMenu()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        // Bob opened no room here, so accepting cannot join anything. The player sees the
        // cancelled message, and the menu stays for the full 20 s.
        Engine.Click(Challenge + "AcceptChallenge/AcceptButton");
        Assert.True(StepUntil(() => Shown(Challenge + "MessageWindow"), 1f));
        Assert.Equal("The challenge was cancelled.", TextAt(Challenge + "MessageWindow/Text"));
        Assert.False(Shown(Challenge + "WaitingForOpponent"));
        Assert.False(StepUntil(() => ActiveScene != "01_MainMenuScene", 20f));
    }

    private const string Left = "BattleScreen/TowerLeft";
    private const string Right = "BattleScreen/TowerRight";
    private const string Control = Left + "/P_TowerController_Player(Clone)";
    private const string Selection = Control + "/P_ConsumableSelection(Clone)";
    /// <summary>
    /// Photon view ids: the battle's RPCs, the master's clock stream, and two blocks of five value
    /// synchronizers, one per platform, starting at 10 on the master's side and at 20 on the other.
    /// </summary>
    private const int BattleView = 1;
    private const int TimeView = 2;
    private const int MasterValueView = 10;
    private const int SlaveValueView = 20;

    /// <summary>
    /// Matchmaking with Bob (in his room, so he is the master client, or in the game's own room), the consumable
    /// pick (the player owns one Jolly Bomb and takes it; Bob takes a Magic Cube) and the start of the clock. Bob
    /// claims his value synchronizers as his own game would.
    /// </summary>
    private static RemoteClient StartOnlineBattle(bool bobIsMaster, System.IO.StringWriter log = null)
    {
        StartLoggedIn(3200);
        // Console output is redirected before the battle starts, so the caller can search the log
        // for exceptions.
        if (log != null)
        {
            System.Console.SetOut(log);
        }
        // The player is given exactly one Jolly Bomb, and the pick's first frame is expected to
        // send JOLLY_BOMB.
        C_PlayerManager.Instance.playerData.PlayerConsumables.consumablesList.Find(c => c.consumableType == ConsumableType.JOLLY_BOMB).consumableAmount = 1;
        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        // When Bob is master he waits in his own room and the game joins it; otherwise the game
        // opens the room and Bob joins, which makes the game master.
        if (bobIsMaster)
        {
            Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2 }));
        }
        Engine.Click(Pvp + "BattleButton");
        if (!bobIsMaster)
        {
            Assert.True(StepUntil(() => PhotonNetwork.room != null, 2f));
            Assert.True(bob.JoinRandomRoom());
        }
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 2f));
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        for (int i = 0; i < 5; i++)
        {
            // Bob takes ownership of his side's five synchronizers: 10 to 14 as master, 20 to 24
            // otherwise.
            bob.TransferOwnership((bobIsMaster ? MasterValueView : SlaveValueView) + i);
        }
        Assert.True(StepUntil(() => Engine.Find(Selection + "/Frames/Frame_0") != null && Engine.Find(Selection).activeInHierarchy, 15f));
        // Bob's game streams its state from the moment its battle scene is up.
        SendBobsValues(bob, bobIsMaster, 2000d);
        // Picking and readying sends RPCReportReady and shows the waiting panel until Bob reports
        // ready too. Only after that does the game send its chosen consumable, and Bob answers
        // with a Magic Cube.
        Engine.Click(Selection + "/Frames/Frame_0");
        Engine.Click(Selection + "/Btn_Ready");
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReportReady") != null, 1f));
        Assert.True(Shown("MatchmakingManager/WaitingPanel"));
        bob.SendRpc(MatchmakingView, "RPCReportReady", PhotonTargets.Others);
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherChoosenConsumable") != null, 3f));
        Assert.Equal((int)ConsumableType.JOLLY_BOMB, LastRpc(bob, "RPCReceiveOtherChoosenConsumable").Args[0]);
        bob.SendRpc(MatchmakingView, "RPCReceiveOtherChoosenConsumable", PhotonTargets.Others, (int)ConsumableType.MAGIC_CUBE);
        C_Battle battle = Find<C_Battle>("BattleScreen/Battle");
        // Both the battle clock and the network controller's match start must be set before the
        // battle tests go on.
        Assert.True(StepUntil(() => battle.timeStarted && NetworkBattleController.instance.matchStart, 10f));
        Assert.False(Shown("MatchmakingManager/WaitingPanel"));
        return bob;
    }

    /// <summary>One update on each of Bob's value synchronizers: his core, and his hero on one platform.</summary>
    private static void SendBobsValues(RemoteClient bob, bool bobIsMaster, double core, int platform = -1, string hero = null, double health = 0d)
    {
        // Each stream carries the core value; only the chosen platform's stream also carries the
        // hero JSON and health, so platform -1 leaves all five without a hero.
        for (int i = 0; i < 5; i++)
        {
            bob.SendStream((bobIsMaster ? MasterValueView : SlaveValueView) + i, core, i == platform ? hero : null, i == platform ? health : 0d);
        }
    }

    private static S_BattleCard CardInSlot(int slot)
    {
        GameObject card = Engine.Find(Control + "/Hand/Slot_" + slot + "/P_Card(Clone)");
        // Null while the slot holds no card.
        return card == null ? null : card.GetComponent<S_BattleCard>();
    }

    private static (S_Tile, S_Tile) FindSwap(C_Grid grid)
    {
        // Tiles are stored by their own grid coordinates; cells without a tile stay null and are
        // never swapped.
        S_Tile[,] tiles = new S_Tile[grid.xDim, grid.yDim];
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            tiles[tile.XInfo, tile.YInfo] = tile;
        }
        System.Func<int, int, ColorType?> color = (x, y) => tiles[x, y] == null ? (ColorType?)null : tiles[x, y].GetComponent<S_Tile_Colored>().Color;
        for (int x = 0; x < grid.xDim; x++)
        {
            for (int y = 0; y < grid.yDim; y++)
            {
                // Only the pair to the next x and the pair to the next y are tried, which covers
                // every adjacent pair exactly once.
                foreach ((int dx, int dy) in new[] { (1, 0), (0, 1) })
                {
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= grid.xDim || y2 >= grid.yDim || tiles[x, y] == null || tiles[x2, y2] == null)
                    {
                        continue;
                    }
                    // Each trial swaps in a fresh copy of the colours, so one trial leaves nothing
                    // behind for the next.
                    ColorType?[,] c = new ColorType?[grid.xDim, grid.yDim];
                    for (int i = 0; i < grid.xDim; i++)
                    {
                        for (int j = 0; j < grid.yDim; j++)
                        {
                            c[i, j] = color(i, j);
                        }
                    }
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    // The swap counts when either moved tile ends up in a line of three or more.
                    if (Line(c, x, y) || Line(c, x2, y2))
                    {
                        return (tiles[x, y], tiles[x2, y2]);
                    }
                }
            }
        }
        // Reached only when no swap on the board makes a line.
        throw new System.InvalidOperationException("no move on the board");
    }

    private static bool Line(ColorType?[,] c, int x, int y)
    {
        ColorType? color = c[x, y];
        int w = c.GetLength(0), h = c.GetLength(1);
        // Counts equal colours through (x, y) both ways along x, then both ways along y. For
        // example, a moved tile at x = 2 with the same colour at x = 0 and x = 1 gives a run of 3.
        int run = 1;
        for (int i = x - 1; i >= 0 && c[i, y] == color; i--) run++;
        for (int i = x + 1; i < w && c[i, y] == color; i++) run++;
        if (run >= 3) return true;
        run = 1;
        for (int j = y - 1; j >= 0 && c[x, j] == color; j--) run++;
        for (int j = y + 1; j < h && c[x, j] == color; j++) run++;
        return run >= 3;
    }

    [Fact]
    public void InTheOnlineBattleThePlayersPlacementsBulletsSpecialsConsumablesAndCoreReachTheOtherPlayer()
    {
        RemoteClient bob = StartOnlineBattle(true);
        C_Tower left = Find<C_Tower>(Left);
        C_Tower right = Find<C_Tower>(Right);

        // A card tapped onto platform 1.
        Assert.True(StepUntil(() => CardInSlot(0) != null, 5f));
        // Once the first card is in hand, one more second is stepped before it is played.
        Engine.Step(1f);
        S_BattleCard card = CardInSlot(0);
        // Tapping the card and then a platform places the hero. The game sends RPCPlaceHero on the
        // battle view with the card's JSON and platform 1.
        Engine.Click(card.gameObject);
        Engine.Click(Left + "/Platforms/Platform_1");
        S_Unit hero = left.GetTowerUnitAtPlatform(1);
        Assert.NotNull(hero);
        RpcRecord placed = LastRpc(bob, "RPCPlaceHero");
        Assert.NotNull(placed);
        Assert.Equal(card.cardInfo.heroId, JsonUtility.FromJson<HeroCard>((string)placed.Args[0]).heroId);
        Assert.Equal(1, placed.Args[1]);
        Assert.Equal(BattleView, placed.ViewId);

        // Tile matches charge the hero.
        C_Grid grid = Find<C_Grid>("BattleScreen/Grid");
        // Up to ten rounds of one matching swap each, with time before and after for the board to
        // settle, until a bullet RPC is sent; its first argument is the hero's platform.
        for (int i = 0; i < 10 && LastRpc(bob, "RPCAddBulletForUnit") == null; i++)
        {
            Engine.Step(1.5f);
            (S_Tile a, S_Tile b) = FindSwap(grid);
            Engine.Drag(a.gameObject, b.gameObject);
            Engine.Step(1f);
        }
        Assert.Equal(1, LastRpc(bob, "RPCAddBulletForUnit").Args[0]);

        // Its special.
        hero.SetSpecialBullet(20);
        // After SetSpecialBullet(20), tapping the hero's platform fires the special and sends its
        // platform, 1.
        Engine.Click(Left + "/Platforms/Platform_1");
        Assert.Equal(new object[] { 1 }, LastRpc(bob, "RPCActiveSpecialForOther").Args);

        // The Jolly Bomb thrown at the right tower's platform 2.
        Transform slot = Engine.Find(Control + "/Consumable/Card").transform;
        // SetCardReady makes the bomb usable at once. The throw sends its type, a drop position
        // whose x matches platform 2 to one decimal place, and serialized init arguments that
        // begin with a ConsumableInitInfo.
        S_ConsumableCard bomb = slot.GetChild(0).GetComponent<S_ConsumableCard>();
        bomb.SetCardReady();
        Engine.Step(0.5f);
        Engine.Drag(bomb.gameObject, Engine.Find(Right + "/Platforms/Platform_2"));
        RpcRecord thrown = LastRpc(bob, "RPCPlaceConsumable");
        Assert.NotNull(thrown);
        Assert.Equal((int)ConsumableType.JOLLY_BOMB, thrown.Args[0]);
        Assert.Equal(Engine.Find(Right + "/Platforms/Platform_2").transform.position.x, ((float[])thrown.Args[1])[0], 1);
        object[] initArgs = NetworkHelper.Deserialize<object[]>((byte[])thrown.Args[2]);
        Assert.IsType<ConsumableInitInfo>(initArgs[0]);

        // Core and hero state stream on the game's own value synchronizers.
        Engine.Step(0.5f);
        // As the non-master side, the game writes synchronizers 20 to 24. Number 21 carries
        // platform 1's hero with the core and health, 20 carries no hero, and the game writes
        // nothing on the master block at 10.
        object[] values = bob.LastStream(SlaveValueView + 1);
        Assert.Equal(left.GetTowerBattery(2).GetBatteryValue(), (double)values[0]);
        Assert.Equal(hero.heroId, JsonUtility.FromJson<HeroCard>((string)values[1]).heroId);
        Assert.Equal(hero.Health, (double)values[2]);
        Assert.Null(bob.LastStream(SlaveValueView)[1]);
        Assert.Null(bob.LastStream(MasterValueView));
    }

    [Fact]
    public void InTheOnlineBattleTheOtherPlayersPlacementsBulletsSpecialsConsumablesCoreAndClockShowOnTheRight()
    {
        System.IO.StringWriter log = new System.IO.StringWriter();
        RemoteClient bob = StartOnlineBattle(true, log);
        C_Battle battle = Find<C_Battle>("BattleScreen/Battle");
        C_Tower left = Find<C_Tower>(Left);
        C_Tower right = Find<C_Tower>(Right);

        // Bob places a Squarrel on his platform 2: the call, then his next state update.
        HeroCard squarrel = G_FormulaOne.GenerateHeroCard(1, D_AllStaticDatas.GetHeroCardInfo(HeroId.SQUARREL));
        // Bob sends the call, then a matching state update for platform 2. The Squarrel must
        // appear on the right, and no placement is sent back to Bob.
        string squarrelJson = JsonUtility.ToJson(squarrel);
        bob.SendRpc(BattleView, "RPCPlaceHero", PhotonTargets.Others, squarrelJson, 2);
        SendBobsValues(bob, true, 2000d, 2, squarrelJson, (double)squarrel.stats.health);
        Engine.Step(1.5f);
        S_Unit enemy = right.GetTowerUnitAtPlatform(2);
        Assert.NotNull(enemy);
        Assert.Equal(HeroId.SQUARREL, enemy.heroId);
        Assert.Null(LastRpc(bob, "RPCPlaceHero"));

        // His bullets make it shoot (and charge), his special fires it.
        bob.SendRpc(BattleView, "RPCAddBulletForUnit", PhotonTargets.Others, 2, 3);
        // Bob's bullets for platform 2 charge the enemy's special; his special call then uses it,
        // leaving SpecialCount at 0.
        Assert.True(StepUntil(() => enemy.SpecialCount > 0, 1f));
        enemy.SetSpecialBullet(20);
        bob.SendRpc(BattleView, "RPCActiveSpecialForOther", PhotonTargets.Others, 2);
        Engine.Step(0.1f);
        Assert.Equal(0, enemy.SpecialCount);

        // His Jolly Bomb thrown at his right (x = 3) lands on the player's side.
        bob.SendRpc(BattleView, "RPCPlaceConsumable", PhotonTargets.Others, (int)ConsumableType.JOLLY_BOMB, new[] { 3f, 4f, 0f },
            NetworkHelper.Serialize(new object[] { new ConsumableInitInfo { var1 = 10f } }));
        // Two frames let the bomb spawn. Bob's x of 3 shows mirrored at -3, and towerId 1 marks
        // the bomb as his.
        Engine.Frame();
        Engine.Frame();
        S_Consumable bomb = System.Array.Find(Object.FindObjectsOfType<S_Consumable>(), c => c.towerId == 1);
        Assert.NotNull(bomb);
        Assert.Equal(-3f, bomb.transform.position.x, 1);

        // His core.
        SendBobsValues(bob, true, 1500d, 2, squarrelJson, (double)squarrel.stats.health);
        // The streamed 1500 becomes the current value, while the maximum stays at 2000.
        Engine.Step(0.1f);
        Assert.Equal(1500d, right.GetTowerBattery(2).GetBatteryValue());
        Assert.Equal(2000d, right.GetTowerBattery(2).GetBatteryMaxValue());
        // The player's own shots take it below half here too, which plays Bob's comeback.
        right.GetTowerBattery(2).TakeDamage(1000d, false);
        // 1500 minus 1000 damage leaves 500.
        Assert.Equal(500d, right.GetTowerBattery(2).GetBatteryValue());

        // The master's clock, into overtime.
        Text clock = Find<Text>("BattleScreen/Battle/P_Controller_BattleUI_ScreenSize(Clone)/GameTime");
        // Bob's clock of 100 s shows as 1:40; 59 s turns on overtime, and 29 s, shown as 0:29,
        // turns on double energy.
        bob.SendStream(TimeView, 100f);
        Engine.Step(0.5f);
        Assert.Equal(100f, battle.gameTime);
        Assert.Equal("1:40", clock.text);
        bob.SendStream(TimeView, 59f);
        Engine.Step(0.5f);
        Assert.True(Engine.Find("BattleScreen/Battle/OvertimeIcons").activeSelf);
        Assert.True(left.overtime);
        bob.SendStream(TimeView, 29f);
        Engine.Step(0.5f);
        Assert.Equal("0:29", clock.text);
        Assert.True(Engine.Find("BattleScreen/Battle/DoubleEnergyIcon").activeSelf);

        // His hero dies on both sides: it stays gone and nothing goes back to Bob.
        SendBobsValues(bob, true, 1500d);
        // The update just sent carries no hero, so nothing restores the hero after it dies here,
        // and no placement goes back to Bob.
        enemy.SetUnitImmunity(false);
        enemy.TakeDamage(enemy.Health + 1, false);
        Engine.Step(1f);
        Assert.Null(right.GetTowerUnitAtPlatform(2));
        Assert.Null(LastRpc(bob, "RPCPlaceHero"));

        // A hero whose state update comes before the placement call is shown from the update, once.
        bob.SendStream(MasterValueView + 4, 1500d, squarrelJson, (double)squarrel.stats.health);
        // The update for platform 4 arrives first and shows the hero. The later call must not add
        // a second one, put one on the left, or echo back to Bob.
        Engine.Step(0.2f);
        S_Unit early = right.GetTowerUnitAtPlatform(4);
        Assert.NotNull(early);
        bob.SendRpc(BattleView, "RPCPlaceHero", PhotonTargets.Others, squarrelJson, 4);
        Engine.Step(0.2f);
        Assert.Equal(HeroId.SQUARREL, right.GetTowerUnitAtPlatform(4).heroId);
        Assert.Null(left.GetTowerUnitAtPlatform(4));
        Assert.Null(LastRpc(bob, "RPCPlaceHero"));
        // No exception may have been logged up to this point.
        Assert.True(!log.ToString().Contains("Exception"), log.ToString());

        // A payload holding a type that no consumable takes is not read, and nothing is placed.
        int placedCount = Object.FindObjectsOfType<S_Consumable>().Length;
        // An ArrayList where ConsumableInitInfo belongs makes deserialization fail: the log shows
        // SerializationException and the count of consumables is unchanged.
        bob.SendRpc(BattleView, "RPCPlaceConsumable", PhotonTargets.Others, (int)ConsumableType.JOLLY_BOMB, new[] { 3f, 4f, 0f },
            NetworkHelper.Serialize(new object[] { new System.Collections.ArrayList() }));
        Engine.Frame();
        Assert.Equal(placedCount, Object.FindObjectsOfType<S_Consumable>().Length);
        Assert.Contains("SerializationException", log.ToString());
    }

    private const string Result = "BattleScreen/CameraSpace/P_WinLose(Clone)/";

    private static bool ResultShown()
    {
        // The result screen counts as shown once its confirm button is visible.
        return Shown(Result + "BtnConfirm");
    }

    private static void RelaunchToTheMenu()
    {
        // Same as the menu relaunch elsewhere: restart, start the launcher, then wait for the menu
        // and IsDoneLoading, stepping one more second after.
        Restart(null);
        Engine.Start("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f));
        Engine.Step(1f);
    }

    [Fact]
    public void AsMasterTheGameRunsTheClockForBoth_AndTheOtherPlayersDisconnectWinsTheMatch()
    {
        RemoteClient bob = StartOnlineBattle(false);
        string me = PlayFab.PlayFabStandIn.LoggedInPlayFabId;
        C_Battle battle = Find<C_Battle>("BattleScreen/Battle");
        C_Tower left = Find<C_Tower>(Left);
        C_Tower right = Find<C_Tower>(Right);
        // Bob joined the game's room, so the game is master and streams the clock on TimeView;
        // after 2 s, Bob's last clock value equals the battle's time, which is below 180.
        Assert.True(PhotonNetwork.isMasterClient);
        Engine.Step(2f);
        Assert.Equal(battle.gameTime, (float)bob.LastStream(TimeView)[0]);
        Assert.True(battle.gameTime < 180f);
        // Bob's own synchronizers are his once he claims them: the game reads them and no longer writes them.
        int sent = bob.ReceivedStreams(SlaveValueView).Count;
        // Once Bob streams on 20 to 24, the game shows his 1800 core, sends nothing more on 20,
        // and keeps writing its own core on 10.
        SendBobsValues(bob, false, 1800d);
        Engine.Step(0.5f);
        Assert.Equal(1800d, right.GetTowerBattery(2).GetBatteryValue());
        Assert.Equal(sent, bob.ReceivedStreams(SlaveValueView).Count);
        Assert.Equal(left.GetTowerBattery(2).GetBatteryValue(), (double)bob.LastStream(MasterValueView)[0]);

        int trophies = C_PlayerManager.Instance.playerData.PlayerTrophies;
        int gain = (int)C_GameManager.Instance.battleBoard.reward.trophyGain;
        // Bob's disconnect destroys his core within a second and leaves the player's. The result
        // shows the board's trophy gain, which is added to the player's trophies, and
        // IsGameFinished becomes 1.
        bob.Disconnect();
        Assert.True(StepUntil(() => right.GetTowerBattery(2).BatteryStateDestroyed, 1f));
        Assert.False(left.GetTowerBattery(2).BatteryStateDestroyed);
        Assert.True(StepUntil(ResultShown, 15f));
        Assert.Equal("+" + gain, TextAt(Result + "Rewards/Trophy/Count"));
        Assert.Equal(trophies + gain, (int)C_PlayerManager.Instance.playerData.PlayerTrophies);
        Assert.True(StepUntil(() => PlayFab.PlayFabStandIn.GetUserData(me, "IsGameFinished") == "1", 3f));

        // A finished match costs nothing on the next start.
        RelaunchToTheMenu();
        Assert.False(Shown("MatchmakingManager/LastGameDisconnectPanel"));
        Assert.Equal(trophies + gain, PlayFab.PlayFabStandIn.GetStatistic(me, "PlayerSavedTrophy"));
    }

    [Fact]
    public void ThePlayersOwnDisconnectLosesTheMatch_AndTheMenuConnectsAgain()
    {
        RemoteClient bob = StartOnlineBattle(true);
        string me = PlayFab.PlayFabStandIn.LoggedInPlayFabId;
        C_Tower left = Find<C_Tower>(Left);
        C_Tower right = Find<C_Tower>(Right);
        int trophies = C_PlayerManager.Instance.playerData.PlayerTrophies;
        int loss = (int)C_GameManager.Instance.battleBoard.penalty.trophyLoss;
        Engine.Step(1f);

        // DropLocalClient cuts the game's own connection: its core is destroyed, selfDisconnected
        // is set, and Bob sees a PlayerDisconnected event.
        PhotonServer.DropLocalClient();
        Assert.True(StepUntil(() => left.GetTowerBattery(2).BatteryStateDestroyed, 1f));
        Assert.True(MatchmakingManager.instance.selfDisconnected);
        Assert.False(right.GetTowerBattery(2).BatteryStateDestroyed);
        Assert.Contains(bob.Events, e => e.StartsWith("PlayerDisconnected"));
        Assert.True(StepUntil(ResultShown, 15f));
        // The loss equals the board's trophy penalty, and IsGameFinished becomes 1.
        Assert.Equal(trophies - loss, (int)C_PlayerManager.Instance.playerData.PlayerTrophies);
        Assert.True(StepUntil(() => PlayFab.PlayFabStandIn.GetUserData(me, "IsGameFinished") == "1", 3f));

        Engine.Click(Result + "BtnConfirm");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 15f));
        // After confirming the result, the menu reconnects to Photon and goes online in chat, and
        // no disconnect panel shows.
        Assert.True(StepUntil(() => PhotonNetwork.connected && PhotonServer.IsChatOnline(me), 3f));
        Assert.False(Shown("MatchmakingManager/LastGameDisconnectPanel"));

        // The next battle, against the event's AI, is not lost at once for the old disconnect.
        Engine.Step(1f);
        Engine.Click("RootUI/BottomMainMenuPanel/ToggleGroup/EventButton");
        Engine.Step(1f);
        Engine.Click("RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/EventPanel/BattleButton");
        Assert.True(StepUntil(() => Engine.Find(Selection + "/Btn_Ready") != null && Engine.Find(Selection).activeInHierarchy, 20f));
        Engine.Click(Selection + "/Btn_Ready");
        C_Battle battle = Find<C_Battle>("BattleScreen/Battle");
        Assert.True(StepUntil(() => battle.timeStarted, 10f));
        Engine.Step(1f);
        Assert.False(Find<C_Tower>(Left).GetTowerBattery(2).BatteryStateDestroyed);
    }
}
