/*
 * Launcher screen that waits 5 seconds and then either resumes a saved login session or goes to
 * the login screen. While it is enabled it listens to the PlayFab login events. LoginComplete
 * clears _loggingIn, which LoggingIn polls before switching to the main menu; a failed login shows
 * a popup that reloads the launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class C_LauncherScreenManager : C_ScreenManager {
    Coroutine sessionLogin;
    ObscuredString _sceneName;
    [SerializeField] private string localizeLanguage;
    /// <summary>
    /// Stays true until LoginComplete runs; LoggingIn holds the scene change until then.
    /// </summary>
    private bool _loggingIn = true;

    private void OnEnable() {
        C_PlayFabManager.LoginCompleted += LoginComplete;
        C_PlayFabManager.LoginFailed += LoginFail;
    }

    private void OnDisable() {
        C_PlayFabManager.LoginCompleted -= LoginComplete;
        C_PlayFabManager.LoginFailed -= LoginFail;
    }

    public override void OnScreenReady() {
        StartCoroutine(DelayedSceneChange());
    }

    /// <summary>
    /// Goes to the login screen when there is no PlayFab manager, when test mode is on, or when no
    /// session is saved.
    /// </summary>
    IEnumerator DelayedSceneChange () {
        // Time wait first
        yield return new WaitForSeconds(5.0f);

        // Then check if there is existing session or not
        _sceneName = "LoginScreen";

        if (C_PlayFabManager.Instance != null) {
            if (HaveSession() && C_PlayFabManager.Instance.testMode == false) {
                _sceneName = "01_MainMenuScene";
                if (sessionLogin != null) {
                    StopCoroutine(sessionLogin);
                }
                // Any earlier session login is stopped first so only one runs at a time.
                sessionLogin = StartCoroutine(SessionLogin());
                yield break;
            }
            else if (C_PlayFabManager.Instance.testMode == true) {
                _sceneName = "LoginScreen";
            }
        }

        // Fetches server time as a preload step before the scene switch.
        StartCoroutine(C_GameManager.Instance.SwitchScene(_sceneName, new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f), GetServerTime()));
    }

    public IEnumerator SessionLogin () {
        // Call for server time
        yield return StartCoroutine(ServerTimeGetter.singleton.IEnGetServerTime(null, null));
        yield return StartCoroutine(LoginWithSession());
    }

    public IEnumerator GetServerTime () {
        // Call for server time
        yield return StartCoroutine(ServerTimeGetter.singleton.IEnGetServerTime(null, null));
    }

    private bool HaveSession () {
        if (ObscuredPrefs.HasKey("CurrentLoginSession")) {
            return true;
        }
        return false;
    }

    private IEnumerator LoginWithSession () {
        // The saved session value is cast to LoginType. An unknown type skips login and switches
        // straight to _sceneName.
        switch ((LoginType)C_PlayerManager.Instance.CurrentLoginSession) {
            case LoginType.GUEST_LOGIN:
                C_PlayFabManager.Instance.GuestLogin();
                break;
            case LoginType.SOCIAL_LOGIN:
                C_PlayFabManager.Instance.PlayFabSocialLogin();
                break;
            default :
                Debug.LogWarning("No login session of this type found....");
                StartCoroutine(C_GameManager.Instance.SwitchScene(this._sceneName, new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f), GetServerTime()));
                break;
        }

        yield return StartCoroutine(LoggingIn());
    }

    private void LoginComplete (bool isNew) {
        C_PlayerManager.Instance.InitConsumables();
        C_PlayerManager.Instance.InitAllHeroesStats();
        _loggingIn = false;
    }

    private void LoginFail (string error) {
        C_GameManager.Instance.ShowPopupMessage("Common/LoginFail", () => ReloadThisScene());
    }

    private void ReloadThisScene () {
        // Start Reload Scene
        _sceneName = "00_Launcher";
        // Destroy old loading transition
        if (C_GameManager.Instance.loadingTransition != null) {
            Destroy(C_GameManager.Instance.loadingTransition.gameObject);
        }
        StartCoroutine(C_GameManager.Instance.SwitchScene(this._sceneName));
    }

    private IEnumerator LoggingIn () {
        // Polls once per frame until the login event arrives.
        while (_loggingIn) {
            yield return null;
        }

        // Start changing scenes
        StartCoroutine(C_GameManager.Instance.SwitchScene(this._sceneName, new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
    }
}
