/*
 * Runs the login screen: it waits for the game manager, compares the app version with the server's
 * "APKVersion" title data to remind or force an update, and starts a guest or social login through
 * C_PlayFabManager. A button press goes to LoginFunction, PlayFab answers through the
 * LoginCompleted or LoginFailed events, and LoginComplete then sends new players to name entry
 * (OnSetName) and returning players to the main menu. Both paths end in SaveLoginSession, which
 * reads the currentLoginType recorded by LoginFunction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using PlayFab.AdminModels;

using CodeStage.AntiCheat.ObscuredTypes;

public class C_LoginController : C_ScreenManager
{
    public Text socialLoginTxt;
    public Image socialLoginIcon;
    public Image guestLoginIcon;
    public Button socialLoginBtn;
    public Button guestLoginBtn;
    
    public GameObject inputNameObj;
    public Button changeNameBtn;

    public Text appVersionText;

    [Header("Sprites ref")]
    public Sprite googlePlayIcon;
    public Sprite gameCenterIcon;
    public Sprite guestGPIcon;
    public Sprite guestGCIcon;

    /// <summary>
    /// Cached on the first InitializeScreen and reused afterwards.
    /// </summary>
    private S_LoadingTransition _loadingTransition;
    /// <summary>
    /// Set only on the PlayFab path of LoginFunction; the test-mode path leaves it as it was before
    /// SaveLoginSession reads it.
    /// </summary>
    LoginType currentLoginType;
    private string _sceneName;

    /// <summary>
    /// Overwritten in Awake with the platform's URL; goUpdateVersion opens it.
    /// </summary>
    public ObscuredString websiteUpdateDefault = string.Empty;
    public ObscuredString websiteUpdateAndroid = string.Empty;
    public ObscuredString websiteUpdate_iOS = string.Empty;

    private string serverVersion;
    private string appVersion;
    /// <summary>
    /// Version strings split on '.'; only the first two parts are compared.
    /// </summary>
    private string[] _serverVersion;
    private string[] _appVersion;
    /// <summary>
    /// Major (1) and minor (2) numbers of the server and app versions, filled by gettingVersion.
    /// </summary>
    private ObscuredInt servercheck1;
    private ObscuredInt servercheck2;
    private ObscuredInt appcheck1;
    private ObscuredInt appcheck2;
    private void Update()
    {
        // Escape returns from the name input to the two login buttons.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            socialLoginBtn.gameObject.SetActive(true);
            guestLoginBtn.gameObject.SetActive(true);
            inputNameObj.SetActive(false);
        }
    }

    /// <summary>
    /// Polls every 0.2 s until the game manager exists, caches its loading transition, then
    /// animates the loading slider from its current value to 1.
    /// </summary>
    public override IEnumerator InitializeScreen()
    {
        if (_loadingTransition == null)
        {
            while (C_GameManager.Instance == null)
            {
                yield return new WaitForSeconds(0.2f);
                Debug.Log("still waiting for game manager");
            }

            _loadingTransition = C_GameManager.Instance.loadingTransition;
        }

        yield return StartCoroutine(C_GameManager.Instance.FakeLoad(_loadingTransition.loadingSlider.value, 1f, 1f));
    }

    public override void OnScreenReady()
    {
        
    }

    void Awake()
    {
        socialLoginIcon.sprite = googlePlayIcon;
        guestLoginIcon.sprite = guestGPIcon;
        socialLoginTxt.text = "Google Play";
        // iPhone builds use the iOS update URL; every other platform uses the Android one.
        websiteUpdateDefault = Application.platform == RuntimePlatform.IPhonePlayer ? websiteUpdate_iOS : websiteUpdateAndroid;
    }

    void Start()
    {
        socialLoginBtn.onClick.AddListener(() =>
        {
            LoginFunction(LoginType.SOCIAL_LOGIN);
        });

        guestLoginBtn.onClick.AddListener(() =>
        {
            LoginFunction(LoginType.GUEST_LOGIN);
        });

        appVersionText.text = "V: " + Application.version;

        // Reads "APKVersion" from PlayFab title internal data; a missing key or a request error
        // only logs and lets login continue.
        PlayFab.PlayFabAdminAPI.GetTitleInternalData(new GetTitleDataRequest(),
        (result) => 
        {
            if (result.Data == null || !result.Data.ContainsKey("APKVersion"))
            {
                Debug.Log("No APKVersion");
            }
            else
            {
                gettingVersion(result);

                // With app 1.4: server 1.5 gives 4 == 5-1, a reminder that still allows login;
                // server 1.6 gives 4 < 5, a forced update whose popup opens the store and quits.
                // An equal or newer minor shows nothing. A lower major always forces the update,
                // and a higher major does nothing.
                if (appcheck1 == servercheck1) //---------------compare ที่หน้าแรกก่อน
                {
                    if (appcheck2 == servercheck2 - 1)//----------กำลังจะอัพเดท
                    {
                        C_GameManager.Instance.RemindUpdate = true;
                        C_GameManager.Instance.ShowPopupMessage("Common/VersionUpdateWarning");
                    }
                    else if (appcheck2 < servercheck2 - 1)
                    {
                        inputNameObj.SetActive(false);
                        C_GameManager.Instance.ShowPopupMessage("Common/VersionUpdateNeeded", () => { goUpdateVersion(); });

                    }
                }
                else if (appcheck1 < servercheck1)
                {
                    inputNameObj.SetActive(false);
                    C_GameManager.Instance.ShowPopupMessage("Common/VersionUpdateNeeded", () => { goUpdateVersion(); });

                }
            }
        },
        (error) =>
        {
            Debug.Log("Got error getting titleData:");
            Debug.Log(error.GenerateErrorReport());
        });
    }
    /// <summary>
    /// Parses only the first two dot-separated parts, e.g. "2.13.7" gives 2 and 13; each part must
    /// be an integer for int.Parse.
    /// </summary>
    void gettingVersion(GetTitleDataResult _result)
    {
        appVersion = Application.version;
        serverVersion = _result.Data["APKVersion"];
        _appVersion = appVersion.Split('.');
        _serverVersion = serverVersion.Split('.');

        appcheck1 = int.Parse(_appVersion[0]);
        appcheck2 = int.Parse(_appVersion[1]);
        servercheck1 = int.Parse(_serverVersion[0]);
        servercheck2 = int.Parse(_serverVersion[1]);
    }

    /// <summary>
    /// Subscribed only while enabled, and OnDisable removes the same handlers, so login events
    /// reach this screen only while it is active.
    /// </summary>
    void OnEnable() 
    {
        C_PlayFabManager.LoginCompleted += LoginComplete;
        C_PlayFabManager.LoginFailed += OnLoginFail;
    }

    void OnDisable() 
    {
        C_PlayFabManager.LoginCompleted -= LoginComplete;
        C_PlayFabManager.LoginFailed -= OnLoginFail;
    }

    void OnLoginFail(string error)
    {
        C_GameManager.Instance.SetActiveLoadingPopUp(false);
        C_GameManager.Instance.ShowPopupMessage("Common/LoginFail");
    }

    /// <summary>
    /// Shows the loading popup, then either builds the player from local data in test mode or
    /// starts a PlayFab login whose outcome arrives through events.
    /// </summary>
    void LoginFunction(LoginType loginType)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
        }

        C_GameManager.Instance.SetActiveLoadingPopUp(true);

        if (C_PlayFabManager.Instance.testMode)
        {
            Debug.Log("swtich scene...load player data from player prefs...");

            if (C_PlayerManager.Instance.customData != null)
            {
                Debug.Log("Init player...");
                C_PlayerManager.Instance.InitPlayer(C_PlayerManager.Instance.customData.playerDataContainer);
            }
            else
            {
                C_PlayerManager.Instance.InitPlayer(null);
            }
            C_PlayerManager.Instance.LoadPlayerDataLocally();
            // Test mode always treats the player as returning, so the name entry step is skipped.
            LoginComplete(false);
        }
        else
        {
            if (loginType == LoginType.GUEST_LOGIN)
            {
                C_PlayFabManager.Instance.GuestLogin();
            }
            else if (loginType == LoginType.SOCIAL_LOGIN)
            {
                C_PlayFabManager.Instance.PlayFabSocialLogin();
            }

            currentLoginType = loginType;
        }
    }

    /// <summary>
    /// Sets up consumables and hero stats. New players get the name input, and their session type
    /// is saved later in OnSetName; returning players go straight to the main menu.
    /// </summary>
    void LoginComplete(bool isNew)
    {
        C_PlayerManager.Instance.InitConsumables();
        C_PlayerManager.Instance.InitAllHeroesStats();
        C_GameManager.Instance.SetActiveLoadingPopUp(false);

        if (isNew)
        {
            socialLoginBtn.gameObject.SetActive(false);
            guestLoginBtn.gameObject.SetActive(false);
            inputNameObj.SetActive(true);
        }
        else
        {
            inputNameObj.SetActive(false);
            StartCoroutine(C_GameManager.Instance.SwitchScene("01_MainMenuScene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1.0f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
            SaveLoginSession();
        }
    }

    /// <summary>
    /// Stores the login type as an int on the player manager; any other value leaves it unchanged.
    /// </summary>
    void SaveLoginSession()
    {
        Debug.Log(currentLoginType);

        switch (currentLoginType)
        {
            case LoginType.GUEST_LOGIN:
                C_PlayerManager.Instance.CurrentLoginSession = (int)LoginType.GUEST_LOGIN;
                break;
            case LoginType.SOCIAL_LOGIN:
                C_PlayerManager.Instance.CurrentLoginSession = (int)LoginType.SOCIAL_LOGIN;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the update page and then quits, so the outdated build does not continue.
    /// </summary>
    void goUpdateVersion()
    {
        Application.OpenURL(websiteUpdateDefault);
        Application.Quit();
    }

    /// <summary>
    /// Sends the typed name to PlayFab. Only on success does it set the local name, save the
    /// session and load the main menu; on failure the error string is shown in the popup.
    /// </summary>
    public void OnSetName(InputField thisText)
    {
        C_GameManager.Instance.SetActiveLoadingPopUp(true);
        C_PlayFabManager.Instance.UpdatePlayerName(thisText.text, () =>
        {
            C_GameManager.Instance.SetActiveLoadingPopUp(false);
            C_PlayerManager.Instance.playerData.PlayerName = thisText.text;
            SaveLoginSession();
            StartCoroutine(C_GameManager.Instance.SwitchScene("01_MainMenuScene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1.0f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));

        }, (string error) => {
            C_GameManager.Instance.SetActiveLoadingPopUp(false);
            C_GameManager.Instance.ShowPopupMessage(error);
        });
    }
    /// <summary>
    /// Hides only the loading popup, unlike OnLoginFail, which also shows the failure message.
    /// </summary>
    void LoginFailed()
    {
        C_GameManager.Instance.SetActiveLoadingPopUp(false);
    }
}
