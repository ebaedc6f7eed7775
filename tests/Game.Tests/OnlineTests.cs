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
    private const int MatchmakingView = 999;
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
        bob.SendRpc(MatchmakingView, "RPCReceiveOtherData", PhotonTargets.Others, BobDeck,
            "{\"consumableType\":3,\"consumableAmount\":2,\"consumableUnlock\":true}|", 4, "Bob", trophies);
    }

    private static RpcRecord LastRpc(RemoteClient client, string method)
    {
        return client.ReceivedRpcs.FindLast(r => r.MethodName == method);
    }

    private static void SetRanked()
    {
        typeof(MatchmakingManager).GetField("findMatchBasedOnRank", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(MatchmakingManager.instance, true);
    }

    private static void AssertOnlineBoard(int trophies)
    {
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
        Assert.Equal("bobs-room", PhotonNetwork.room.Name);
        object[] mine = LastRpc(bob, "RPCReceiveOtherData").Args;
        DeckInfo myDeck = JsonUtility.FromJson<DeckInfo>((string)mine[0]);
        Assert.Equal(C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes.FindAll(h => h != HeroId.HERO_ID_NOHERO).Count, myDeck.cards.Length);
        Assert.Equal(new object[] { 1, "Tester", 3200 }, new[] { mine[2], mine[3], mine[4] });

        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
        Assert.Equal(AreaId.DIMENSION_1, C_GameManager.Instance.battleBoard.areaId);
        Assert.True(PhotonNetwork.connected);
    }

    [Fact]
    public void RankedSearchWidensTheTrophyRange_ThenOpensItsOwnRoomThatARankedPlayerFinds()
    {
        StartLoggedIn(3200);
        SetRanked();
        TypedLobby sql = new TypedLobby("myLobby", LobbyType.SqlLobby);
        RemoteClient far = RemoteClient.Connect("Far", "FAR");
        Assert.True(far.CreateRoom("far-room", new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", 3500 } },
            CustomRoomPropertiesForLobby = new[] { "C0" } }, sql));
        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
        Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", 3330 } },
            CustomRoomPropertiesForLobby = new[] { "C0" } }, sql));

        // ±40 and ±80 miss Bob's 3330; the third try (±160) finds him, never the room at 3500.
        Engine.Click(Pvp + "BattleButton");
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
        Assert.Equal(3200, PhotonNetwork.room.CustomProperties["C0"]);

        RemoteClient bob = RemoteClient.Connect("Bob", "BOB");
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
        Assert.True(StepUntil(() => PhotonNetwork.room != null, 1f));
        Assert.False(StepUntil(() => ActiveScene == "10_BattleScreen", 14.5f));
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 3f));
        Assert.False(PhotonNetwork.connected);
        PlayerAssets other = C_GameManager.Instance.battleBoard.players[1];
        Assert.Equal(ControlPanelType.AI, other.controlType);
        Assert.Equal("Oogly Bot", (string)other.playerName);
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
        Restart(null);
        Engine.Start("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f));
        Engine.Step(1f);
        Assert.True(Shown("MatchmakingManager/LastGameDisconnectPanel"));
        Assert.Equal(3175, (int)C_PlayerManager.Instance.playerData.PlayerTrophies);
        Assert.Equal(3175, PlayFab.PlayFabStandIn.GetStatistic(me, "PlayerSavedTrophy"));
        Assert.Equal("1", PlayFab.PlayFabStandIn.GetUserData(me, "IsGameFinished"));
        Assert.Equal("3175", TextAt(Pvp + "ProfileButton/TrophyBG/Text"));

        Restart(null);
        Engine.Start("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f));
        Engine.Step(1f);
        Assert.False(Shown("MatchmakingManager/LastGameDisconnectPanel"));
        Assert.Equal(3175, PlayFab.PlayFabStandIn.GetStatistic(me, "PlayerSavedTrophy"));
    }

    private const string Social = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/SocialPanel/";
    private const string Challenge = "ChallengeManager/";

    /// <summary>Bob is a PlayFab player, the tester's friend, online in Photon's lobby and chat.</summary>
    private static RemoteClient StartWithFriendBob(out string me, out string bobId)
    {
        string id = PlayFab.PlayFabStandIn.CreatePlayer("Bob", new Dictionary<string, int> { { "PlayerSavedTrophy", 3150 } });
        bobId = id;
        RemoteClient bob = RemoteClient.Connect("Bob", id);
        me = StartLoggedIn(3200);
        PlayFab.PlayFabStandIn.AddFriend(me, bobId);
        Engine.Click("RootUI/BottomMainMenuPanel/ToggleGroup/SocialButton");
        Assert.True(StepUntil(() => Engine.Find(Social + "FriendList/Viewport/Content/P_SocialTabOnline(Clone)") != null, 5f));
        return bob;
    }

    private static void SendCommand(RemoteClient from, string to, string command)
    {
        from.SendChatPrivateMessage(to, JsonUtility.ToJson(new ChallengeCommandData { sender = from.UserId, command = command }));
    }

    /// <summary>The commands the game sent to the client (Photon Chat also echoes the client's own messages).</summary>
    private static List<ChallengeCommandData> Commands(RemoteClient client)
    {
        List<ChallengeCommandData> list = new List<ChallengeCommandData>();
        foreach (ChatMessageRecord message in client.ReceivedPrivateMessages)
        {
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
        return list.Count == 0 ? null : list[list.Count - 1].command;
    }

    private static void ChallengeBobFromTheFriendList()
    {
        string invite = Social + "FriendList/Viewport/Content/P_SocialTabOnline(Clone)/InviteButton";
        Assert.True(StepUntil(() => Shown(invite), 5f), "no invite button on Bob's row");
        Engine.Click(invite);
    }

    [Fact]
    public void ChallengingAFriend_SendsTheInvite_AndTheAcceptedChallengeStartsAFriendlyBattle()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);
        ChallengeBobFromTheFriendList();
        Assert.True(Shown(Challenge + "WaitingForOpponent/CancelButton"));
        Assert.True(StepUntil(() => LastCommand(bob) == "invite", 1f));
        Assert.Equal(me, Commands(bob)[0].sender);

        // Bob takes 8 of his 10 s, then accepts as the game does: the reply, then the challenger's room by the
        // challenger's id.
        Assert.False(StepUntil(() => ActiveScene != "01_MainMenuScene" || !Shown(Challenge + "WaitingForOpponent"), 8f));
        SendCommand(bob, me, "accept");
        Assert.True(StepUntil(() => !Shown(Challenge + "WaitingForOpponent/CancelButton"), 1f));
        Assert.True(bob.JoinRoom(me), bob.LastError);
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 1f));
        SendBobsData(bob);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        AssertOnlineBoard(3150);
        Assert.Equal(0, (int)C_GameManager.Instance.battleBoard.reward.trophyGain);
        Assert.Equal(0, (int)C_GameManager.Instance.battleBoard.penalty.trophyLoss);
        Assert.Equal(ConnectionType.Friendly, MatchmakingManager.instance.theConnectionType);
    }

    [Fact]
    public void AFriendsChallengeShowsThePrompt_AcceptJoinsTheirRoomAndStartsTheFriendlyBattle()
    {
        string me, bobId;
        RemoteClient bob = StartWithFriendBob(out me, out bobId);
        Assert.True(bob.CreateRoom(bobId, new RoomOptions { MaxPlayers = 2, IsVisible = false }));
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        Assert.Equal("Bob challenges you to a battle!", TextAt(Challenge + "AcceptChallenge/Text"));
        Assert.Equal("10", TextAt(Challenge + "AcceptChallenge/CountDown"));

        Engine.Click(Challenge + "AcceptChallenge/AcceptButton");
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        Assert.True(StepUntil(() => LastRpc(bob, "RPCReceiveOtherData") != null, 1f));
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
        Engine.Click(Challenge + "AcceptChallenge/RejectButton");
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        Assert.True(StepUntil(() => LastCommand(bob) == "reject", 1f));
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        Engine.Step(5f);
        Assert.Equal("5", TextAt(Challenge + "AcceptChallenge/CountDown"));
        Assert.True(StepUntil(() => !Shown(Challenge + "AcceptChallenge"), 5.5f));
        Assert.True(StepUntil(() => Commands(bob).Count == 2, 1f));
        Assert.Equal("reject", LastCommand(bob));

        // Bob cancels his invite while the prompt is up.
        SendCommand(bob, me, "invite");
        Assert.True(StepUntil(() => Shown(Challenge + "AcceptChallenge"), 1f));
        SendCommand(bob, me, "cancel");
        Assert.True(StepUntil(() => !Shown(Challenge + "AcceptChallenge"), 1f));
        Assert.Equal("The challenge was cancelled.", TextAt(Challenge + "MessageWindow/Text"));
        Engine.Click(Challenge + "MessageWindow/CloseButton");
        Assert.False(Shown(Challenge + "MessageWindow"));
        Engine.Step(11f);
        Assert.Equal(2, Commands(bob).Count);

        // The player's challenge is rejected by Bob: the room is left and the player told.
        ChallengeBobFromTheFriendList();
        Assert.True(StepUntil(() => LastCommand(bob) == "invite" && PhotonNetwork.room != null, 1f));
        SendCommand(bob, me, "reject");
        Assert.True(StepUntil(() => PhotonNetwork.room == null, 1f));
        Assert.False(Shown(Challenge + "WaitingForOpponent"));
        Assert.Equal("Your friend declined the challenge.", TextAt(Challenge + "MessageWindow/Text"));
        Engine.Click(Challenge + "MessageWindow/CloseButton");

        // The player cancels a challenge: Bob is told and the room is left.
        Engine.Step(1f);
        ChallengeBobFromTheFriendList();
        Assert.True(StepUntil(() => Commands(bob).Count == 4 && PhotonNetwork.room != null, 1f));
        Engine.Click(Challenge + "WaitingForOpponent/CancelButton");
        Assert.False(Shown(Challenge + "WaitingForOpponent"));
        Assert.True(StepUntil(() => LastCommand(bob) == "cancel", 1f));
        Assert.True(StepUntil(() => PhotonNetwork.room == null, 1f));
        Assert.Equal("01_MainMenuScene", ActiveScene);

        // A stranger's invite gets "invalid", which tells the stranger's game.
        RemoteClient eve = RemoteClient.Connect("Eve", "EVE");
        SendCommand(eve, me, "invite");
        Assert.True(StepUntil(() => LastCommand(eve) == "invalid", 1f));
        Assert.False(Shown(Challenge + "AcceptChallenge"));
        SendCommand(bob, me, "invalid");
        Assert.True(StepUntil(() => Shown(Challenge + "MessageWindow"), 1f));
        Assert.Equal("You are not on this player's friend list.", TextAt(Challenge + "MessageWindow/Text"));
    }
}
public class OnlineExplore : GameTest
{
    private readonly Xunit.Abstractions.ITestOutputHelper output;
    public OnlineExplore(Xunit.Abstractions.ITestOutputHelper o) { output = o; }

    [Fact]
    public void Explore()
    {
        StartLoggedIn(3200);
        PhotonStandIn.RemoteClient bob = PhotonStandIn.RemoteClient.Connect("Bob", "BOB");
        Assert.True(bob.CreateRoom("bobs-room", new RoomOptions { MaxPlayers = 2 }));
        Engine.Click("RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/PVPPanel/BattleButton");
        Assert.True(StepUntil(() => bob.ReceivedRpcs.Count > 0, 3f));
        bob.SendRpc(999, "RPCReceiveOtherData", PhotonTargets.Others, "{\"cards\":[{\"heroId\":3,\"level\":2},{\"heroId\":5,\"level\":3}]}", "", 4, "Bob", 3150);
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 5f));
        string ready = "BattleScreen/TowerLeft/P_TowerController_Player(Clone)/P_ConsumableSelection(Clone)/Btn_Ready";
        Assert.True(StepUntil(() => Engine.Find(ready) != null && Engine.Find(ready).activeInHierarchy, 10f));
        Engine.Step(1f);
        Engine.Click(ready);
        Engine.Step(1f);
        bob.SendRpc(999, "RPCReportReady", PhotonTargets.Others);
        Engine.Step(0.5f);
        bob.SendRpc(999, "RPCReceiveOtherChoosenConsumable", PhotonTargets.Others, (int)ConsumableType.NO_CONSUMABLE);
        C_Battle battle = Find<C_Battle>("BattleScreen/Battle");
        bool started = StepUntil(() => battle.timeStarted, 10f);
        output.WriteLine("started " + started + " matchStart=" + NetworkBattleController.instance.matchStart + " master=" + PhotonNetwork.isMasterClient);
        for (int i = 0; i < 6; i++)
        {
            Engine.Step(1f);
            output.WriteLine(i + " time=" + battle.gameTime);
        }
        output.WriteLine("RPCS: " + string.Join("\n", bob.ReceivedRpcs.ConvertAll(r => r.ToString().Substring(0, System.Math.Min(200, r.ToString().Length)))));
        output.WriteLine("EVENTS: " + string.Join("; ", bob.Events));
        foreach (int v in new[] { 1, 2, 10, 11, 20, 21 })
        {
            object[] last = bob.LastStream(v);
            output.WriteLine("stream " + v + ": " + bob.ReceivedStreams(v).Count + " last=" + (last == null ? "-" : string.Join(",", last)));
        }
    }
}
