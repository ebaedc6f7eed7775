/*
 * Exercises the main menu after login: the top bar figures, the five pages and the bottom tabs
 * that select them, the profile, settings, hints and credits, sign-out, tooltips, the leaderboard
 * and its reward, the friend list, achievements, the back key and the arena arrows. Most tests
 * begin with StartLoggedIn, which can seed trophies and server user data. They then read the UI
 * back through Engine.Find paths built from the constants below. Relaunch restarts into the
 * launcher and waits for a fully loaded menu, so a test can check what was saved across starts.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Tabs and Settings end in a slash so a child's name can be appended directly; Pages does not,
    /// and each use adds its own separator.
    /// </summary>
    private const string Pages = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap";
    private const string Tabs = "RootUI/BottomMainMenuPanel/ToggleGroup/";
    private const string Pvp = Pages + "/Content/PVPPanel/";
    private const string Settings = "RootUI/SettingPanel/Panel/";

    private static string TextAt(string path)
    {
        return Find<Text>(path).text;
    }

    /// <summary>
    /// Uses activeInHierarchy rather than activeSelf, so an object under an inactive parent counts
    /// as hidden; an object that is not found counts as hidden too.
    /// </summary>
    private static bool Shown(string path)
    {
        GameObject go = Engine.Find(path);
        return go != null && go.activeInHierarchy;
    }

    private static void Relaunch()
    {
        // Restart(null) followed by Engine.Start runs the launcher's whole start path. The wait
        // needs both the menu scene and IsDoneLoading, and two more seconds are stepped before the
        // caller checks anything.
        Restart(null);
        Engine.Start("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f));
        Engine.Step(2f);
    }

    [Fact]
    public void MenuOpensWithTopBarTabsAndPages_TabsAndPlusButtonsSwitchPage_LevelGainShowsPopup()
    {
        // The seeded server values are read back as they were stored; 20 experience at level 1
        // shows on the bar as 20/100.
        StartLoggedIn(3000, new Dictionary<string, string> { { "PlayerExp", "20" }, { "PlayerGold", "1234" }, { "PlayerGem", "56" } });
        Engine.Step(2f);

        Assert.Equal("1234", TextAt("RootUI/MainMenuPanel/TopPanel/GoldTab/Text"));
        Assert.Equal("56", TextAt("RootUI/MainMenuPanel/TopPanel/GemTab/Text"));
        Assert.Equal("1", TextAt("RootUI/MainMenuPanel/TopPanel/EXPBar/CorePart/Text"));
        Assert.Equal("20/100", TextAt("RootUI/MainMenuPanel/TopPanel/EXPBar/Txt_EXPProgress"));
        Transform content = Engine.Find(Pages + "/Content").transform;
        // The page order is fixed here, and the indices checked below depend on it: DeckPanel is
        // 1, ShopPanel 2 and SocialPanel 3.
        Assert.Equal(new[] { "PVPPanel", "DeckPanel", "ShopPanel", "SocialPanel", "EventPanel" },
            new[] { content.GetChild(0).name, content.GetChild(1).name, content.GetChild(2).name, content.GetChild(3).name, content.GetChild(4).name });
        HorizontalScrollSnap snap = Find<HorizontalScrollSnap>(Pages);
        Assert.Equal(0, snap.CurrentPage);

        Engine.Click(Tabs + "SocialButton");
        Assert.Equal(3, snap.CurrentPage);
        Assert.True(Find<Toggle>(Tabs + "SocialButton").isOn);
        Assert.False(Find<Toggle>(Tabs + "PVPButton").isOn);
        Engine.Click(Tabs + "DeckButton");
        Assert.Equal(1, snap.CurrentPage);
        // The gold tab's plus button jumps to page 2, the shop, and turns the shop toggle on just
        // as the tab would.
        Engine.Click("RootUI/MainMenuPanel/TopPanel/GoldTab/+Button");
        Assert.Equal(2, snap.CurrentPage);
        Assert.True(Find<Toggle>(Tabs + "ShopButton").isOn);
        Engine.Click(Tabs + "PVPButton");
        // The gems plus button is tested from the PVP page, so reaching page 2 shows that it
        // really moved to the shop.
        Engine.Click("RootUI/MainMenuPanel/TopPanel/GemTab/+Button");
        Assert.Equal(2, snap.CurrentPage);

        // A level gained in a battle shows the level-up popup when the menu is back.
        C_PlayerManager.Instance.playerData.PlayerExperience = 150;
        // After 150 experience is set, SwitchScene reloads the menu. The reloaded menu has
        // PlayerLevelOnLogin at 2 and opens the level popup, which starts at 1 and reads 2 three
        // seconds later; the top bar shows 2 as well.
        C_GameManager.Instance.StartCoroutine(C_GameManager.Instance.SwitchScene("01_MainMenuScene",
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
        Assert.True(StepUntil(() => Engine.Find("P_PlayerLevelScreen(Clone)") != null, 15f));
        Assert.Equal(2, C_PlayerManager.Instance.playerData.PlayerLevelOnLogin);
        Assert.Equal("1", TextAt("P_PlayerLevelScreen(Clone)/Level"));
        Engine.Step(3f);
        Assert.Equal("2", TextAt("P_PlayerLevelScreen(Clone)/Level"));
        Assert.StartsWith("HP: ", TextAt("P_PlayerLevelScreen(Clone)/Tower/Hp"));
        Assert.StartsWith("EN: ", TextAt("P_PlayerLevelScreen(Clone)/Energy/Max"));
        Assert.StartsWith(" + ", TextAt("P_PlayerLevelScreen(Clone)/Energy/Increment"));
        Assert.Equal("2", TextAt("RootUI/MainMenuPanel/TopPanel/EXPBar/CorePart/Text"));
        Engine.Click("P_PlayerLevelScreen(Clone)");
        Engine.Click("P_PlayerLevelScreen(Clone)");
        Engine.Step(0.1f);
        // After two clicks and a tenth of a second, the popup clone must be gone.
        Assert.Null(Engine.Find("P_PlayerLevelScreen(Clone)"));
    }

    [Fact]
    public void ProfileShowsThePlayersFigures()
    {
        // PlayersAdditionalInfo is a JSON string in the server's user data; its totalWins and
        // matchPlayed become the Wins and MatchPlayed texts.
        StartLoggedIn(3200, new Dictionary<string, string> { { "PlayersAdditionalInfo", "{\"totalWins\":7,\"matchPlayed\":12}" } });
        Engine.Step(1f);
        Engine.Click(Pvp + "ProfileButton");
        Engine.Step(0.5f);

        const string p = "RootUI/ProfilePanel/Panel/Content/";
        Assert.True(Shown("RootUI/ProfilePanel"));
        Assert.Equal("Tester", TextAt(p + "PlayerName"));
        Assert.Equal("1", TextAt(p + "PlayerLevel"));
        Assert.Equal("3200", TextAt(p + "CurrentTrophies"));
        Assert.Equal("7", TextAt(p + "Wins"));
        Assert.Equal("12", TextAt(p + "MatchPlayed"));
        // Max energy and the total after the slash in the card count come from the game's own
        // formula and static data, so these checks follow any change to those tables.
        Assert.Equal(G_FormulaOne.GetMaxEnergy(1).ToString(), TextAt(p + "MaxEnergy"));
        Assert.EndsWith("/" + D_AllStaticDatas.AllStaticHeroCount(), TextAt(p + "CardsFound"));
        Assert.Equal("Dimension/DIMENSION_1/TrueName", Find<I2.Loc.Localize>(p + "LeftPanel/DimensionName").Term);
        // With 3200 trophies the profile shows dimension 1, by localize term and by number.
        Assert.Equal("Dimension 1", TextAt(p + "LeftPanel/DimensionNumber"));

        Engine.Click("RootUI/ProfilePanel/Panel/XButton");
        Assert.False(Shown("RootUI/ProfilePanel"));
    }

    [Fact]
    public void SettingsTogglesShowTheSavedStateAndKeepItAcrossStarts()
    {
        // Only music is stored as off before login. SFX has no stored value and must show its
        // default, on, while the stored off must win over the view's own defaults.
        ObscuredPrefs.SetInt("music_active", 0);
        StartLoggedIn();
        Engine.Click("RootUI/MainMenuPanel/TopPanel/SettingButton");
        Engine.Step(0.5f);

        // Opened the first time, the toggles show what was saved, not the view's defaults.
        Assert.False(Find<Toggle>(Settings + "MusicToggle").isOn);
        Assert.Equal("OFF", TextAt(Settings + "MusicToggle/Text"));
        Assert.True(Find<Toggle>(Settings + "SFXToggle").isOn);

        // Each click flips one toggle: music goes from off to on, and SFX, vibration and auto
        // skill move away from their defaults.
        Engine.Click(Settings + "MusicToggle");
        Engine.Click(Settings + "SFXToggle");
        Engine.Click(Settings + "VibrateToggle");
        Engine.Click(Settings + "AutoSkillToggle");
        Assert.Equal("ON", TextAt(Settings + "MusicToggle/Text"));
        Assert.Equal("OFF", TextAt(Settings + "SFXToggle/Text"));
        Assert.True(C_GameManager.Instance.MusicActive);
        Assert.False(C_GameManager.Instance.SFXActive);
        Assert.False(C_GameManager.Instance.VibrationActive);
        Assert.True(C_GameManager.Instance.AutoSkillActive);

        // After Relaunch, both the manager's flags and the freshly opened toggles must show the
        // flipped values, including the OFF label on vibration.
        Relaunch();
        Assert.True(C_GameManager.Instance.MusicActive);
        Assert.False(C_GameManager.Instance.SFXActive);
        Assert.False(C_GameManager.Instance.VibrationActive);
        Assert.True(C_GameManager.Instance.AutoSkillActive);
        Engine.Click("RootUI/MainMenuPanel/TopPanel/SettingButton");
        Engine.Step(0.5f);
        Assert.True(Find<Toggle>(Settings + "MusicToggle").isOn);
        Assert.False(Find<Toggle>(Settings + "SFXToggle").isOn);
        Assert.False(Find<Toggle>(Settings + "VibrateToggle").isOn);
        Assert.True(Find<Toggle>(Settings + "AutoSkillToggle").isOn);
        Assert.Equal("OFF", TextAt(Settings + "VibrateToggle/Text"));
    }

    [Fact]
    public void SettingsLanguageHintsAndCredits()
    {
        StartLoggedIn();
        Engine.Click("RootUI/MainMenuPanel/TopPanel/SettingButton");
        Engine.Step(0.5f);
        // The starting language is English; a single click on LanguageButton switches to Japanese
        // and relabels both the language line and the toggle texts.
        Assert.Equal("Language: English", TextAt(Settings + "LanguageText"));
        Assert.Equal("ON", TextAt(Settings + "MusicToggle/Text"));

        Engine.Click(Settings + "LanguageButton");
        Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal("言語: 日本語", TextAt(Settings + "LanguageText"));
        Assert.Equal("オン", TextAt(Settings + "MusicToggle/Text"));

        Engine.Click(Settings + "HintButton");
        Engine.Step(0.5f);
        Assert.True(Shown("RootUI/HintPanel"));
        // Prev starts disabled because the panel opens on the first hint page.
        Assert.False(Find<Button>("RootUI/HintPanel/Panel/PrevButton").interactable);
        // A drag released just before: the button's slide stops the drag's, and the page stays turned throughout.
        Engine.Drag("RootUI/HintPanel/Panel/Scroll View", "RootUI/HintPanel/Panel/Scroll View");
        Engine.Step(0.1f);
        Engine.Click("RootUI/HintPanel/Panel/NextButton");
        Engine.Step(0.1f);
        // StepUntil returning false over 1.4 seconds means the number read 2/8 on every stepped
        // frame, not just at the end, so the earlier drag never pulled the page back.
        Assert.False(StepUntil(() => TextAt("RootUI/HintPanel/Panel/PageNumber") != "2/8", 1.4f));
        Assert.Equal("2/8", TextAt("RootUI/HintPanel/Panel/PageNumber"));
        Assert.True(Find<Button>("RootUI/HintPanel/Panel/PrevButton").interactable);
        // Escape closes only the top panel, the hints, and leaves settings open underneath.
        Engine.Key("Escape");
        Engine.Step(0.5f);
        Assert.False(Shown("RootUI/HintPanel"));
        Assert.True(Shown("RootUI/SettingPanel"));

        Engine.Click(Settings + "CreditButton");
        Engine.Step(0.5f);
        // The credit text must equal the CreditData asset's content in full.
        Assert.Equal(Resources.Load<CreditScriptableObjectClass>("99_StaticDatas/CreditData").content,
            TextAt("RootUI/CreditPanel/Panel/Scroll View/Viewport/Content/Text"));
        Engine.Click("RootUI/CreditPanel/Panel/XButton");
        Assert.False(Shown("RootUI/CreditPanel"));
        Assert.True(Shown("RootUI/SettingPanel"));
    }

    [Fact]
    public void SignOutReturnsToTheLoginScreenAndTheNextStartDoesNotLogIn()
    {
        StartLoggedIn();
        Engine.Click("RootUI/MainMenuPanel/TopPanel/SettingButton");
        Engine.Step(0.5f);
        // The Google connect toggle signs out: it returns to the login screen and deletes the
        // saved CurrentLoginSession.
        Engine.Click(Settings + "GoogleConnectToggle");
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 10f));
        Assert.False(ObscuredPrefs.HasKey("CurrentLoginSession"));

        Restart("00_Launcher");
        // With no saved session the launcher must stop at the login screen and still be there
        // three seconds later.
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 15f));
        Engine.Step(3f);
        Assert.Equal("LoginScreen", ActiveScene);
    }

    [Fact]
    public void TooltipsOfTheTopBarAndOfAnArea()
    {
        StartLoggedIn();
        Engine.Click("RootUI/MainMenuPanel/TopPanel/GoldTab");
        const string tip = "MainMenuScreenManager/Tooltip/P_Tooltip(Clone)";
        Assert.True(Shown(tip));
        Assert.Equal("Gold upgrades your heroes.", TextAt(tip + "/Content"));
        // The tooltip is read at the same path after both clicks, so the EXP bar reuses the one
        // tooltip and replaces its text.
        Engine.Click("RootUI/MainMenuPanel/TopPanel/EXPBar");
        Assert.Equal("Win battles to gain EXP and level up.", TextAt(tip + "/Content"));

        // Opening a dimension's tooltip hides the top-bar tooltip; the first dimension in the list
        // is DIMENSION_0.
        Engine.Click(Pvp + "Scroll View/Viewport/Content/P_Dimension(Clone)");
        const string dim = "MainMenuScreenManager/Tooltip/P_Dimension_Tooltip(Clone)";
        Assert.True(Shown(dim));
        Assert.False(Shown(tip));
        Assert.Equal("Dimension/DIMENSION_0/TrueName", Find<I2.Loc.Localize>(dim + "/Name").Term);
    }

    [Fact]
    public void LeaderboardListsTheServerEachTimeItOpens_AndAGrantedRewardPaysOnce()
    {
        // The ranking by PlayerSavedTrophy is Alpha 5000, Beta 4000, Gamma 3500, then Tester at
        // 3000, who is fourth.
        PlayFab.PlayFabStandIn.CreatePlayer("Alpha", new Dictionary<string, int> { { "PlayerSavedTrophy", 5000 } });
        PlayFab.PlayFabStandIn.CreatePlayer("Beta", new Dictionary<string, int> { { "PlayerSavedTrophy", 4000 } });
        PlayFab.PlayFabStandIn.CreatePlayer("Gamma", new Dictionary<string, int> { { "PlayerSavedTrophy", 3500 } });
        // Tester is created with this device's identifier and CurrentLoginSession is set to 0,
        // which lets Relaunch log in as Tester without going through the login screen.
        string id = PlayFab.PlayFabStandIn.CreatePlayer("Tester", new Dictionary<string, int> { { "PlayerSavedTrophy", 3000 } }, SystemInfo.deviceUniqueIdentifier);
        PlayFab.PlayFabStandIn.SetUserData(id, "PlayerTutorialProgress", "6");
        PlayFab.PlayFabStandIn.GrantItem(id, "leaderboard_reward_1");
        ObscuredPrefs.SetInt("CurrentLoginSession", 0);
        Relaunch();

        const string content = "RootUI/LeaderboardPanel/ScrollRect/Viewport/Content";
        Engine.Click(Tabs + "LeaderboardButton");
        // The rows are awaited by count because the list fills from the server after the panel
        // opens.
        Assert.True(StepUntil(() => Engine.Find(content).transform.childCount == 4, 3f));
        Transform rows = Engine.Find(content).transform;
        Assert.Equal("Alpha", rows.GetChild(0).Find("Name").GetComponent<Text>().text);
        Assert.Equal("Tester", rows.GetChild(3).Find("Name").GetComponent<Text>().text);
        Assert.Equal("4", rows.GetChild(3).Find("Number").GetComponent<Text>().text);
        Engine.Click("RootUI/LeaderboardPanel/XButton");

        // Delta is added while the panel is closed, so reopening must query the server again: five
        // rows, with Delta's 9000 at the top.
        PlayFab.PlayFabStandIn.CreatePlayer("Delta", new Dictionary<string, int> { { "PlayerSavedTrophy", 9000 } });
        Engine.Click(Tabs + "LeaderboardButton");
        Assert.True(StepUntil(() => Engine.Find(content).transform.childCount == 5, 3f));
        Assert.Equal("Delta", Engine.Find(content).transform.GetChild(0).Find("Name").GetComponent<Text>().text);
        Engine.Click("RootUI/LeaderboardPanel/XButton");

        const string reward = Pvp + "RewardSpawnPoint/P_LeaderboardReward(Clone)";
        const string gems = "RootUI/MainMenuPanel/TopPanel/GemTab/Text";
        int before = C_PlayerManager.Instance.playerData.PlayerGems;
        // The granted leaderboard_reward_1 shows on the PVP page as a card worth 100 gems.
        Assert.Equal("100 Gems", TextAt(reward + "/Description"));
        Engine.Click(reward + "/OkButton");
        Assert.True(StepUntil(() => Engine.Find(reward) == null, 3f));
        Assert.Equal((before + 100).ToString(), TextAt(gems));
        // After the claim and a relaunch no card reappears and gems stay at before plus 100, so
        // the reward is paid only once.
        Relaunch();
        Assert.Null(Engine.Find(reward));
        Assert.Equal((before + 100).ToString(), TextAt(gems));
    }

    private const string Social = Pages + "/Content/SocialPanel/";
    private const string PopUp = "RootUI/SocialPopUpPanel/Panel/";

    private static List<string> FriendRows()
    {
        // Each row yields its Name text; rows without Name fall back to a Text child, which is how
        // the Online and Offline header rows are read.
        List<string> rows = new List<string>();
        foreach (Transform row in Engine.Find(Social + "FriendList/Viewport/Content").transform)
        {
            Transform name = row.Find("Name");
            rows.Add(name != null ? name.GetComponent<Text>().text : row.Find("Text").GetComponent<Text>().text);
        }
        return rows;
    }

    private static void AddFriend(string name)
    {
        // Types the name, clicks Add, checks the confirmation question, answers Yes and waits
        // until the result message's OK button shows; the caller reads the message itself.
        Engine.Type(Social + "AddFriend/InputField", name);
        Engine.Click(Social + "AddFriend/AddButton");
        Engine.Step(0.3f);
        Assert.Equal("Add " + name + " as a friend?", TextAt(PopUp + "MessageText"));
        Engine.Click(PopUp + "YesButton");
        Assert.True(StepUntil(() => Shown(PopUp + "OkButton"), 3f));
    }

    [Fact]
    public void SocialAddsFriendsByName_RemovesAfterConfirm_ListsOnlineAndOffline()
    {
        PlayFab.PlayFabStandIn.CreatePlayer("Friendly", new Dictionary<string, int> { { "PlayerSavedTrophy", 3100 } });
        string buddy = PlayFab.PlayFabStandIn.CreatePlayer("Buddy", new Dictionary<string, int> { { "PlayerSavedTrophy", 3300 } });
        // Buddy is connected to Photon and so lists under Online; Friendly never connects and so
        // goes under Offline once added.
        PhotonStandIn.RemoteClient.Connect("Buddy", buddy);
        string me = StartLoggedIn();
        PlayFab.PlayFabStandIn.AddFriend(me, buddy);
        Engine.Click(Tabs + "SocialButton");
        // Three rows at the start: the Online header, Buddy, and the Offline header with no one
        // under it yet.
        Assert.True(StepUntil(() => FriendRows().Count == 3, 5f));
        Assert.Equal(new[] { "Online", "Buddy", "Offline" }, FriendRows());
        Engine.Click(Social + "HintButton");
        Assert.True(Shown(Social + "Hint"));
        // The social hint hides itself within half a second, without a click.
        Engine.Step(0.5f);
        Assert.False(Shown(Social + "Hint"));

        AddFriend("Friendly");
        Assert.Equal("Friend added!", TextAt(PopUp + "MessageText"));
        Engine.Click(PopUp + "OkButton");
        Assert.True(StepUntil(() => FriendRows().Count == 4, 5f));
        Assert.Equal(new[] { "Online", "Buddy", "Offline", "Friendly" }, FriendRows());
        // The fourth row, Friendly's, shows the 3100 trophies set at creation.
        Assert.Equal("3100", Engine.Find(Social + "FriendList/Viewport/Content").transform.GetChild(3).Find("Trophy").GetComponent<Text>().text);

        // Adding Friendly again, or a name that does not exist, each ends in its own message.
        AddFriend("Friendly");
        Assert.Equal("Friendly is already your friend.", TextAt(PopUp + "MessageText"));
        Engine.Click(PopUp + "OkButton");
        AddFriend("Nobody");
        Assert.Equal("No such player.", TextAt(PopUp + "MessageText"));
        Engine.Click(PopUp + "OkButton");
        Assert.False(Shown("RootUI/SocialPopUpPanel"));

        // Friendly is the only offline friend, so the single P_SocialTabOffline clone is that row.
        string friendlyRow = Social + "FriendList/Viewport/Content/P_SocialTabOffline(Clone)/RemoveButton";
        Engine.Click(friendlyRow);
        Assert.Equal("Remove Friendly from your friends?", TextAt(PopUp + "MessageText"));
        Engine.Click(PopUp + "NoButton");
        Assert.False(Shown("RootUI/SocialPopUpPanel"));
        // Answering No leaves both friends on the server.
        Assert.Equal(2, PlayFab.PlayFabStandIn.GetFriends(me).Count);
        Engine.Click(friendlyRow);
        Engine.Click(PopUp + "YesButton");
        Assert.True(StepUntil(() => FriendRows().Count == 3, 5f));
        Assert.Equal(new[] { "Online", "Buddy", "Offline" }, FriendRows());
        // Answering Yes removes Friendly on the server too, leaving only Buddy.
        Assert.Equal(new List<string> { buddy }, PlayFab.PlayFabStandIn.GetFriends(me));
    }

    [Fact]
    public void AchievementsButtonOpensThePanel_XClosesIt()
    {
        StartLoggedIn();
        Engine.Click("RootUI/BottomMainMenuPanel/AchievementsButton");
        Engine.Step(0.2f);
        Assert.True(Shown("RootUI/AchievementPanel"));
        Engine.Click("RootUI/AchievementPanel/Panel/XButton");
        Assert.False(Shown("RootUI/AchievementPanel"));
    }

    [Fact]
    public void BackKeyOpensTheQuitPromptBeforeSettingsWasEverOpened_NoCloses()
    {
        StartLoggedIn();
        // On a fresh menu, Escape opens the quit prompt; No closes it without requesting a quit.
        Engine.Key("Escape");
        Engine.Step(0.2f);
        Assert.True(Shown("RootUI/QuitGamePanel"));
        Engine.Click("RootUI/QuitGamePanel/Panel/NoButton/Button");
        Assert.False(Shown("RootUI/QuitGamePanel"));
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void BackKeyAfterSettingsWasClosedOpensTheQuitPrompt_YesQuits()
    {
        StartLoggedIn();
        Engine.Click("RootUI/MainMenuPanel/TopPanel/SettingButton");
        // With settings open, the first Escape only closes settings and shows no quit prompt; the
        // second Escape opens the prompt.
        Engine.Key("Escape");
        Engine.Step(0.5f);
        Assert.False(Shown("RootUI/SettingPanel"));
        Assert.False(Shown("RootUI/QuitGamePanel"));
        Engine.Key("Escape");
        Engine.Step(0.2f);
        Assert.True(Shown("RootUI/QuitGamePanel"));
        Engine.Click("RootUI/QuitGamePanel/Panel/YesButton/Button");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ArenaArrowsStepAmongUnlockedAreas_AndTheBattleUsesTheSelectedOne()
    {
        StartLoggedIn(3200);
        // TrimEnd removes Pvp's trailing slash so the path names the panel object itself.
        PVPPanel pvp = Find<PVPPanel>(Pvp.TrimEnd('/'));
        // 3200 trophies unlock dimensions 0 and 1 (0); the last unlocked one starts selected.
        Assert.Equal(1, pvp.dimensionIndex);
        Assert.True(Shown(Pvp + "LeftButton"));

        // Right does nothing at the last unlocked dimension; Left to dimension 0 hides the Left
        // button, and Right brings the selection back to 1.
        Engine.Click(Pvp + "RightButton");
        Engine.Step(0.5f);
        Assert.Equal(1, pvp.dimensionIndex);
        Engine.Click(Pvp + "LeftButton");
        Engine.Step(0.5f);
        Assert.Equal(0, pvp.dimensionIndex);
        Assert.False(Shown(Pvp + "LeftButton"));
        Engine.Click(Pvp + "RightButton");
        Engine.Step(0.5f);
        Assert.Equal(1, pvp.dimensionIndex);

        // The old board is captured so the wait can tell the new battle's board apart; that
        // board's areaId must be the selected DIMENSION_1.
        BattleBoard before = C_GameManager.Instance.battleBoard;
        Engine.Click(Pvp + "BattleButton");
        Assert.True(StepUntil(() => !ReferenceEquals(C_GameManager.Instance.battleBoard, before), 20f));
        Assert.Equal(AreaId.DIMENSION_1, C_GameManager.Instance.battleBoard.areaId);
    }
}
