/*
 * Drives the game's start-up from the splash or launcher scene and asserts which scene is active,
 * which popup shows and what ends up in PlayFabStandIn and ObscuredPrefs. The flows covered are
 * language choice, guest and Google Play login, name entry, the version check and failed logins.
 * Each test calls Restart with a starting scene, then advances the engine with Engine.Step or with
 * StepUntil, which has a time limit, so every wait is bounded. SignUpAsGuest and SubmitName repeat
 * the login screen's clicks so that a test can begin from an existing account, restart, and check
 * what carries over from one start to the next.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// Scene-qualified paths for Engine.Find and Find&lt;T&gt;: the message popup sits under
    /// P_GameManager, while the name entry belongs to the LoginScreen scene.
    /// </summary>
    private const string Popup = "P_GameManager/MessagePopup";
    private const string NameInput = "LoginScreen/InputName";

    [Fact]
    public void SplashFadesThenLoadsTheLanguagePicker()
    {
        Restart("Splash");
        // One second in, the splash must still be showing, and the language picker must follow
        // within four more seconds, so the fade's timing has to fall inside that window.
        Engine.Step(1f);
        Assert.Equal("Splash", ActiveScene);
        Assert.True(StepUntil(() => ActiveScene == "LanguageSelection", 4f));
    }

    [Fact]
    public void FirstStartPicksLanguageThenGuestLoginAsksForANameAndReachesTheMainMenu()
    {
        Restart("Splash");
        Assert.True(StepUntil(() => ActiveScene == "LanguageSelection", 5f));
        // Engine.Frame gives the click one frame to apply. Japanese then becomes the I2
        // localization language, and only the chosen language's button is disabled, so the current
        // choice cannot be picked again.
        Engine.Click("LanguageSelection/Japanese");
        Engine.Frame();
        Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.False(Find<Button>("LanguageSelection/Japanese").interactable);
        Assert.True(Find<Button>("LanguageSelection/English").interactable);
        Engine.Click("LanguageSelection/OK");
        // OK must pass through 00_Launcher on the way to the login screen; both waits are
        // asserted, so a jump straight to LoginScreen fails the first one.
        Assert.True(StepUntil(() => ActiveScene == "00_Launcher", 2f));
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 8f));

        Engine.Click("LoginScreen/GuestLoginButton");
        // On a first start, guest login does not go on to the menu: it hides its own button and
        // opens the name input.
        Assert.True(StepUntil(() => Engine.Find(NameInput).activeSelf, 2f));
        Assert.False(Engine.Find("LoginScreen/GuestLoginButton").activeSelf);

        // An empty name and a taken name each get the popup and leave the player on the name input.
        PlayFabStandIn.CreatePlayer("Taken");
        SubmitName("");
        Assert.True(StepUntil(() => Engine.Find(Popup).activeSelf, 1f));
        // The empty name is matched only on part of its message, the 3 to 25 length range, while
        // the taken name must match the whole text.
        Assert.Contains("between 3 and 25", Find<Text>(Popup + "/Content").text);
        Engine.Click(Popup + "/OkButton");
        SubmitName("Taken");
        Assert.True(StepUntil(() => Engine.Find(Popup).activeSelf, 1f));
        Assert.Equal("Name not available", Find<Text>(Popup + "/Content").text);
        Engine.Click(Popup + "/OkButton");
        // After both rejections the scene is unchanged, so a refused name keeps the player on the
        // login screen rather than restarting login.
        Assert.Equal("LoginScreen", ActiveScene);

        SubmitName("Tester");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 5f));
        // The accepted name is checked in the local player data and in the server's display name,
        // and the saved session type must be GUEST_LOGIN.
        Assert.Equal("Tester", (string)C_PlayerManager.Instance.playerData.PlayerName);
        Assert.Equal("Tester", PlayFabStandIn.GetDisplayName(PlayFabStandIn.LoggedInPlayFabId));
        Assert.Equal((int)LoginType.GUEST_LOGIN, ObscuredPrefs.GetInt("CurrentLoginSession"));
    }

    [Fact]
    public void NextStartLogsInWithTheSavedSessionAndKeepsTheProfile()
    {
        string playFabId = SignUpAsGuest("Tester");
        // PlayerGold is written only on the server, so reading back 1234 after the restart shows
        // that the profile was loaded from there.
        PlayFabStandIn.SetUserData(playFabId, "PlayerGold", "1234");

        Restart("00_Launcher");
        // With a saved session, the launcher must still be showing after four seconds and then
        // reach the menu without any click, logged in as the same PlayFabId.
        Engine.Step(4f);
        Assert.Equal("00_Launcher", ActiveScene);
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 5f));
        Assert.Equal(playFabId, PlayFabStandIn.LoggedInPlayFabId);
        Assert.Equal("Tester", (string)C_PlayerManager.Instance.playerData.PlayerName);
        Assert.Equal(1234, (int)C_PlayerManager.Instance.playerData.PlayerGold);
        // The menu counts as loaded only once every controller has finished, with the loading bar full.
        Assert.True(StepUntil(() => C_GameManager.Instance.IsDoneLoading, 30f));
        // The slider is compared with 1 to two decimal places.
        Assert.Equal(1f, C_GameManager.Instance.loadingTransition.loadingSlider.value, 2);
    }

    [Fact]
    public void GooglePlayLoginCreatesItsOwnAccountAndSavesASocialSession()
    {
        string guestId = SignUpAsGuest("GuestOne");
        // Clearing PlayerPrefs removes the session saved at sign-up, so the launcher stops at the
        // login screen instead of logging back in as GuestOne.
        PlayerPrefs.DeleteAll();

        Restart("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 7f));
        Assert.Equal("Google Play", Find<Text>("LoginScreen/SocialLoginButton/Text").text);
        Engine.Click("LoginScreen/SocialLoginButton");
        Assert.True(StepUntil(() => Engine.Find(NameInput).activeSelf, 2f));
        SubmitName("Googler");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 5f));
        // The Google login must end on a PlayFabId different from the guest account made earlier
        // on this device, saved as a SOCIAL_LOGIN session.
        Assert.NotEqual(guestId, PlayFabStandIn.LoggedInPlayFabId);
        Assert.Equal((int)LoginType.SOCIAL_LOGIN, ObscuredPrefs.GetInt("CurrentLoginSession"));

        // The next start signs in through Google again and finds the same account.
        string googleId = PlayFabStandIn.LoggedInPlayFabId;
        Restart("00_Launcher");
        // No click is made: the saved social session alone must carry the restart to the menu on
        // the same account, with the name Googler.
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 9f));
        Assert.Equal(googleId, PlayFabStandIn.LoggedInPlayFabId);
        Assert.Equal("Googler", (string)C_PlayerManager.Instance.playerData.PlayerName);
    }

    [Fact]
    public void FailedLoginAtTheLauncherShowsLoginFailAndOkReloadsTheLauncher()
    {
        Restart("00_Launcher");
        Engine.Step(1f);
        // The launcher object is captured before the failure. Unity's null comparison turns true
        // once the object is destroyed, so the later wait proves that OK reloaded the scene rather
        // than just closing the popup.
        GameObject launcher = Engine.Find("LauncherScreen");
        // The server turns down an expired Google code.
        C_PlayFabManager.Instance.GooglePlayLogin("expired-code");
        Assert.True(StepUntil(() => Engine.Find(Popup).activeSelf, 1f));
        Assert.Equal("Login failed. Please try again.", Find<Text>(Popup + "/Content").text);

        Engine.Click(Popup + "/OkButton");
        Assert.True(StepUntil(() => launcher == null, 1f));
        Assert.Equal("00_Launcher", ActiveScene);
        Assert.False(Engine.Find(Popup).activeSelf);
        // The reloaded launcher carries on to the login screen, with one set of managers.
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 7f));
        // Assert.Single on both manager types fails if the reload leaves a second copy of either
        // manager alive.
        Assert.Single(Object.FindObjectsOfType<C_PlayFabManager>());
        Assert.Single(Object.FindObjectsOfType<C_GameServicesManager>());
    }

    [Fact]
    public void UnreadableServerStoreFailsTheSessionLoginUntilTheFileIsRestored()
    {
        string playFabId = SignUpAsGuest("Tester");
        string store = Path.Combine(DataDir, "PlayFabStandIn.json");
        string saved = File.ReadAllText(store);
        // Overwriting the server store's JSON with unparsable text makes the saved guest session
        // fail at login; the original text is kept so it can be put back.
        File.WriteAllText(store, "{ not json");

        Restart("00_Launcher");
        Assert.True(StepUntil(() => Engine.Find(Popup).activeSelf, 7f));
        Assert.Equal("Login failed. Please try again.", Find<Text>(Popup + "/Content").text);
        GameObject launcher = Engine.Find("LauncherScreen");
        Engine.Click(Popup + "/OkButton");
        Assert.True(StepUntil(() => launcher == null, 1f));
        Assert.Equal("00_Launcher", ActiveScene);
        // While the store is still unreadable, the reloaded launcher fails again and shows the
        // popup a second time.
        Assert.True(StepUntil(() => Engine.Find(Popup).activeSelf, 7f));

        // The store is restored before OK is clicked, so the following reload logs in to the same
        // account with its name intact.
        File.WriteAllText(store, saved);
        Engine.Click(Popup + "/OkButton");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 10f));
        Assert.Equal(playFabId, PlayFabStandIn.LoggedInPlayFabId);
        Assert.Equal("Tester", (string)C_PlayerManager.Instance.playerData.PlayerName);
    }

    /// <summary>
    /// Each case sets the server's APKVersion and names the localize term expected on the popup, or
    /// null for no popup. 0.9 and 1.0 show nothing. 1.1 warns and sets RemindUpdate. 1.2 and 2.0
    /// demand the update, and their OK asks the engine to quit.
    /// </summary>
    [Theory]
    [InlineData("0.9", null)]
    [InlineData("1.0", null)]
    [InlineData("1.1", "Common/VersionUpdateWarning")]
    [InlineData("1.2", "Common/VersionUpdateNeeded")]
    [InlineData("2.0", "Common/VersionUpdateNeeded")]
    public void LoginScreenChecksTheAppVersionAgainstTheTitleData(string serverVersion, string term)
    {
        PlayFabStandIn.SetTitleData("APKVersion", serverVersion, true);
        Restart("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 7f));
        // Half a second on the login screen gives the version check time to open its popup before
        // the popup is looked for.
        Engine.Step(0.5f);

        GameObject popup = Engine.Find(Popup);
        if (term == null)
        {
            Assert.False(popup.activeSelf);
            return;
        }
        Assert.True(popup.activeSelf);
        // The popup is identified by its I2 Localize term rather than its text, so the check holds
        // in any language.
        Assert.Equal(term, popup.GetComponentInChildren<I2.Loc.Localize>().Term);
        Assert.Equal(term == "Common/VersionUpdateWarning", (bool)C_GameManager.Instance.RemindUpdate);
        Engine.Click(Popup + "/OkButton");
        Assert.Equal(term == "Common/VersionUpdateNeeded", Engine.QuitRequested);
    }

    [Fact]
    public void SettingsFlagsAreKeptAcrossStarts()
    {
        Restart("00_Launcher");
        // The defaults on a first start are music, sound effects and vibration on, and auto skill
        // off.
        Assert.True(C_GameManager.Instance.MusicActive);
        Assert.True(C_GameManager.Instance.SFXActive);
        Assert.True(C_GameManager.Instance.VibrationActive);
        Assert.False(C_GameManager.Instance.AutoSkillActive);
        C_GameManager.Instance.MusicActive = false;
        C_GameManager.Instance.SFXActive = false;
        C_GameManager.Instance.VibrationActive = false;
        C_GameManager.Instance.AutoSkillActive = true;

        // The second start begins from Splash rather than the launcher, so the stored flags must
        // also be read back on that path.
        Restart("Splash");
        Assert.False(C_GameManager.Instance.MusicActive);
        Assert.False(C_GameManager.Instance.SFXActive);
        Assert.False(C_GameManager.Instance.VibrationActive);
        Assert.True(C_GameManager.Instance.AutoSkillActive);
    }

    /// <summary>
    /// Types into the name input's field and presses its OK; callers do their own waiting for the
    /// popup or the scene change.
    /// </summary>
    private static void SubmitName(string name)
    {
        Engine.Type(NameInput + "/InputField", name);
        Engine.Click(NameInput + "/OkButton");
    }

    /// <summary>First start from the launcher: guest login and a name, up to the main menu. Returns the PlayFabId.</summary>
    private static string SignUpAsGuest(string name)
    {
        Restart("00_Launcher");
        Assert.True(StepUntil(() => ActiveScene == "LoginScreen", 7f));
        Engine.Click("LoginScreen/GuestLoginButton");
        Assert.True(StepUntil(() => Engine.Find(NameInput).activeSelf, 2f));
        SubmitName(name);
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene", 5f));
        // Read once the menu is reached, the logged-in PlayFabId is the new guest account's.
        return PlayFabStandIn.LoggedInPlayFabId;
    }
}
