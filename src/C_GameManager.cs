/*
 * Persistent singleton that holds app-wide settings, runs scene changes and compares the installed
 * app version with one stored on the server. Awake keeps the first instance alive across scene
 * loads. It then loads the four toggles from ObscuredPrefs, asks PlayFab for title data to fill
 * the version numbers, and subscribes to sceneLoaded. On every scene load, ScreenLoadedRoutine
 * initializes the scene's C_ScreenManager and ends the loading transition. In the main menu it
 * then picks between the tutorial, an update reminder or a forced update, and resets a daily ads
 * counter. Callers chain SwitchScene with FakeLoad: SwitchScene creates the transition that
 * FakeLoad animates, runs the preload routines in order and then loads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;
using PlayFab;
using PlayFab.AdminModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class C_GameManager : MonoBehaviour {
    public GameObject loadingPopUp;
    public C_ScreenManager currentScreenManager;
    public Coroutine searchGameRoutine;
    public BattleBoard battleBoard;
    public PrevBattleRecord prevBattleRecord;
    public S_LoadingTransition loadingTransition;
    public S_NameAlreadyExist myGirlfriend;
    /// <summary>
    /// Gates the main-menu version check and rate prompt; goToTutorial clears it, so those run
    /// again only after something sets it back to true.
    /// </summary>
    public ObscuredBool IsDoneLoading;
    /// <summary>
    /// Once true, the one-minor-version-behind warning is skipped and the tutorial is scheduled
    /// directly; goToTutorial also sets it.
    /// </summary>
    public ObscuredBool RemindUpdate;
    public GameObject TutorialUI;
    public GameObject RateUsUI;
    public GameObject RootUI;
    /// <summary>
    /// RateUsPanel offers the rating prompt only when this is 5 or more.
    /// </summary>
    public ObscuredInt GamePlayed;

    /// <summary>
    /// Overwritten in Awake with the iOS or Android address; goUpdateVersion opens whatever it
    /// holds.
    /// </summary>
    public ObscuredString websiteUpdateDefault = string.Empty;
    public ObscuredString websiteUpdateAndroid = string.Empty;
    public ObscuredString websiteUpdate_iOS = string.Empty;

    /// <summary>
    /// Nullable caches for the settings properties: null means the value has not yet been read from
    /// ObscuredPrefs.
    /// </summary>
    private bool? isEnableVibrate;
    private bool? isEnableMusic;
    private bool? isEnableSFX;
    private bool? isEnableAutoSkill;
    private GameObject _loadingPopRef;

    string serverVersion;
    string appVersion;
    string[] _serverVersion;
    string[] _appVersion;

    /// <summary>
    /// Major and minor numbers filled by gettingVersion. They stay 0 until the PlayFab reply
    /// arrives, so a check that runs earlier sees 0 == 0 and 0 &gt;= 0 and takes the no-update
    /// path.
    /// </summary>
    ObscuredInt servercheck1;
    ObscuredInt servercheck2;
    ObscuredInt appcheck1;
    ObscuredInt appcheck2;

    ObscuredBool IsRateUs;

    //Singleton variable for this class
    private static C_GameManager _instance;
    /// <summary>
    /// Returns null until some instance has run Awake and registered itself.
    /// </summary>
    public static C_GameManager Instance {
        get {
            if (_instance == null) {
                return null;
            }
            return _instance;
        }
    }

    public T GetGameManagerComponent<T>() {
        return GetComponent<T>();
    }

    /// <summary>
    /// On first read, loads the stored flag; a missing key defaults to true, and any stored value
    /// other than 1 reads as false. The setter updates the cache and writes 1 or 0 back, so later
    /// reads skip the prefs lookup.
    /// </summary>
    public bool VibrationActive {
        get {
            if (isEnableVibrate == null) {
                if (ObscuredPrefs.HasKey("vibrate_active")) {
                    isEnableVibrate = ObscuredPrefs.GetInt("vibrate_active") == 1 ? true : false;
                } else {
                    isEnableVibrate = true;
                }
            }
            return (bool)isEnableVibrate;
        } set {
            isEnableVibrate = value;
            if (value == true) {
                ObscuredPrefs.SetInt("vibrate_active", 1);
            } else {
                ObscuredPrefs.SetInt("vibrate_active", 0);
            }
        }
    }

    /// <summary>
    /// Same lazy read and write-through as VibrationActive, using the music key and defaulting to
    /// on.
    /// </summary>
    public bool MusicActive {
        get {
            if (isEnableMusic == null) {
                if (ObscuredPrefs.HasKey("music_active")) {
                    isEnableMusic = ObscuredPrefs.GetInt("music_active") == 1 ? true : false;
                } else {
                    isEnableMusic = true;
                }
            }
            return (bool)isEnableMusic;
        } set {
            isEnableMusic = value;
            if (value == true) {
                ObscuredPrefs.SetInt("music_active", 1);
            } else {
                ObscuredPrefs.SetInt("music_active", 0);
            }
        }
    }

    /// <summary>
    /// Same pattern for sound effects, defaulting to on.
    /// </summary>
    public bool SFXActive {
        get {
            if (isEnableSFX == null) {
                if (ObscuredPrefs.HasKey("sfx_active")) {
                    isEnableSFX = ObscuredPrefs.GetInt("sfx_active") == 1 ? true : false;
                } else {
                    isEnableSFX = true;
                }
            }
            return (bool)isEnableSFX;
        } set {
            isEnableSFX = value;
            if (value == true) {
                ObscuredPrefs.SetInt("sfx_active", 1);
            } else {
                ObscuredPrefs.SetInt("sfx_active", 0);
            }
        }
    }

    /// <summary>
    /// Same pattern, but a missing key defaults to off.
    /// </summary>
    public bool AutoSkillActive {
        get {
            if (isEnableAutoSkill == null) {
                if (ObscuredPrefs.HasKey("autoskill_active")) {
                    isEnableAutoSkill = ObscuredPrefs.GetInt("autoskill_active") == 1 ? true : false;
                } else {
                    isEnableAutoSkill = false;
                }
            }
            return (bool)isEnableAutoSkill;
        } set {
            isEnableAutoSkill = value;
            if (value == true) {
                ObscuredPrefs.SetInt("autoskill_active", 1);
            } else {
                ObscuredPrefs.SetInt("autoskill_active", 0);
            }
        }
    }

    void Awake() {
        // Every platform other than iPhone gets the Android address.
        websiteUpdateDefault = Application.platform == RuntimePlatform.IPhonePlayer ? websiteUpdate_iOS : websiteUpdateAndroid;
        // Stop music first to prevent a skip
        if (Locator.AudioManager != null) {
            Locator.AudioManager.StopMusic();
        }
        // A second instance destroys itself and returns early, so settings are not reloaded and
        // OnSceneLoaded stays subscribed only once.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        // Load the vibrate setting
        if (ObscuredPrefs.HasKey("vibrate_active")) {
            int vibrate = ObscuredPrefs.GetInt("vibrate_active");
            if (vibrate == 0) {
                VibrationActive = false;
            } else {
                VibrationActive = true;
            }
        } else {
            VibrationActive = true;
        }

        // Load the music setting
        if (ObscuredPrefs.HasKey("music_active")) {
            int music = ObscuredPrefs.GetInt("music_active");
            if (music == 0) {
                MusicActive = false;
            } else {
                MusicActive = true;
            }
        } else {
            MusicActive = true;
        }
        // Update music based on result
        if (Locator.AudioManager != null) {
            // MuteMusicAudio takes the inverse flag: music on means not muted.
            Locator.AudioManager.MuteMusicAudio(!MusicActive);
        }

        // Load the sfx setting
        if (ObscuredPrefs.HasKey("sfx_active")) {
            int sfx = ObscuredPrefs.GetInt("sfx_active");
            if (sfx == 0) {
                SFXActive = false;
            } else {
                SFXActive = true;
            }
        } else {
            SFXActive = true;
        }

        // Load the autoskill setting
        if (ObscuredPrefs.HasKey("autoskill_active")) {
            int autoskill = ObscuredPrefs.GetInt("autoskill_active");
            if (autoskill == 0) {
                AutoSkillActive = false;
            } else {
                AutoSkillActive = true;
            }
        } else {
            AutoSkillActive = false;
        }
        // Update sfx based on result
        if (Locator.AudioManager != null) {
            Locator.AudioManager.MuteSoundAudio(!SFXActive);
        }

        // Additional touch is not needed
        Input.multiTouchEnabled = false;
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        // The request is asynchronous, so the version fields are set some time after Awake
        // returns. If the call fails or the data has no APKVersion entry, the failure is only
        // logged and the fields keep 0.
        PlayFabAdminAPI.GetTitleInternalData(new GetTitleDataRequest(), (result) => {
            if (result.Data == null || !result.Data.ContainsKey("APKVersion"))
            {
                Debug.Log("No APKVersion");
                return;
            }

            gettingVersion(result);
        },
        (error) => {
            Debug.Log("Got error getting titleData:");
            Debug.Log(error.GenerateErrorReport());
        });

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Expects both version strings to have at least two numeric parts separated by dots; only the
    /// first two are used. Example: app "1.4.2" and server "1.6" give appcheck1 = 1, appcheck2 = 4,
    /// servercheck1 = 1 and servercheck2 = 6.
    /// </summary>
    private void gettingVersion(GetTitleDataResult _result)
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
    /// Runs after every scene load. Controllers are initialized only when
    /// MatchmakingManager.instance exists; otherwise the screen goes straight to OnScreenReady once
    /// the transition ends.
    /// </summary>
    IEnumerator ScreenLoadedRoutine(Scene scene, LoadSceneMode mode) {
        GameObject screenManager = GameObject.FindGameObjectWithTag("ScreenManager");
        if (screenManager != null) {
            currentScreenManager = screenManager.GetComponent<C_ScreenManager>();

            if (MatchmakingManager.instance != null)
            {
                yield return StartCoroutine(currentScreenManager.InitializeScreen());
            }
        } else {
            Debug.Log("Screen Manager does not exist");
        }
        if (loadingTransition != null) {
            // Waits for the transition to finish before the screen is told it is ready.
            yield return loadingTransition.StopLoading();
        }
        if (screenManager != null) {
            currentScreenManager.OnScreenReady();
            // Version decision for the main menu. App 1.4 against server 1.4 or 1.3 schedules the
            // tutorial after 2 s. Against 1.5 it warns once and then schedules it. Against 1.6 or
            // later it shows a popup whose click opens the store page and quits. Any major
            // mismatch also forces the update, so app 2.0 against server 1.9 is forced too.
            if (IsDoneLoading&&scene.name == "01_MainMenuScene")
            {
                if (appcheck1 == servercheck1)
                {
                    if (appcheck2 >= servercheck2)
                    {
                        //no need update
                        Invoke("goToTutorial", 2f);
                    }
                    else if (appcheck2 == servercheck2 - 1)
                    {
                        if (!RemindUpdate)
                        {
                            Instance.ShowPopupMessage("Common/VersionUpdateWarning", () =>
                            {
                                Invoke("goToTutorial", 2f);
                            });
                            RemindUpdate = true;
                        }
                        else
                        {
                            Invoke("goToTutorial", 2f);
                        }
                    }
                    else if (appcheck2 < servercheck2 - 1)
                    {
                        //update required
                        Instance.ShowPopupMessage("Common/VersionUpdateNeeded", () => goUpdateVersion());
                    }
                }
                else
                {
                    //update required
                    Instance.ShowPopupMessage("Common/VersionUpdateNeeded", () => goUpdateVersion());
                }

                // Runs on every main-menu load that passes the gate, whatever the version branch
                // chose.
                RateUsPanel();
            }
        }

        // Daily reset. UpdateDate holds the next UTC midnight; once now passes it, or when no date
        // is stored, AdsChecking returns to 0 and the date moves on a day. Example: at 15:00 UTC
        // the stored date is the coming 00:00, and the first scene load after that midnight resets
        // the counter. An unparsable stored date is replaced by the next midnight without
        // resetting the counter this time.
        DateTime now = System.DateTime.UtcNow;
        DateTime defaultDate;
        DateTime newDate;
        defaultDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
        bool firstCheck = !ObscuredPrefs.HasKey("UpdateDate");
        newDate = System.DateTime.UtcNow;
        if (!firstCheck) {
            try {
                newDate = System.DateTime.Parse(ObscuredPrefs.GetString("UpdateDate"), null, System.Globalization.DateTimeStyles.RoundtripKind);
            }
            catch (Exception e) {
                Debug.LogError(e);
                newDate = defaultDate;
                ObscuredPrefs.SetString("UpdateDate", defaultDate.ToString());
            }
        }
        if (firstCheck || DateTime.Compare(now, newDate) > 0) {
            ObscuredPrefs.SetInt("AdsChecking", 0);
            defaultDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
            ObscuredPrefs.SetString("UpdateDate", defaultDate.ToString());
        }
    }

    /// <summary>
    /// Opens the platform's update page and then quits the app.
    /// </summary>
    void goUpdateVersion()
    {
        Application.OpenURL(websiteUpdateDefault);
        Application.Quit();
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// Acts only when tutorial progress is 0. It loads tutorial 0's board into battleBoard and
    /// clears IsDoneLoading so the version check does not repeat on the way back to the menu. It
    /// then fades into the battle scene with a fake load to 50%.
    /// </summary>
    void goToTutorial()
    {
        if (C_PlayerManager.Instance.playerData.TutorialProgress == 0)
        {
            SO_BattleBoardData battleBoardData = Resources.Load("Tutorial/SpecificData/Tutorial_" + 0 + "_BattleBoardData") as SO_BattleBoardData;
            Instance.battleBoard = battleBoardData.boardData;
            IsDoneLoading = false;
            RemindUpdate = true;
            TutorialUI.SetActive(false);
            StartCoroutine(SwitchScene("10_BattleScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), FakeLoad(0f, 0.5f, 1f)));
        }
    }

    /// <summary>
    /// Shows the prompt when the RateUs pref is false and at least 5 games were played. It
    /// activates the template, spawns a copy under the RootUI object found by name (or the last one
    /// stored) and resets the copy's scale to 1 after reparenting.
    /// </summary>
    void RateUsPanel()
    {
        IsRateUs = ObscuredPrefs.GetBool("RateUs");

        if (!IsRateUs && GamePlayed >= 5)
        {
            Debug.LogWarning("Start");
            RateUsUI.SetActive(true);
            GameObject _rateUsGo = Instantiate(Instance.RateUsUI);
            if (GameObject.Find("RootUI"))
            {
                Instance.RootUI = GameObject.Find("RootUI");
            }
            _rateUsGo.transform.SetParent(Instance.RootUI.transform);
            _rateUsGo.transform.localScale = new Vector3(1f, 1f);
        }
    }

    // Switch scene and load all the relevant PrefabScreenManagers and GameControllers in the preloaded scene
    public IEnumerator SwitchScene (string sceneName, LoadingTransitionInfo? loadingTransitionInfo = null, params IEnumerator[] preLoadRoutines) {
        // With transition info, spawns the loading transition and keeps it in loadingTransition,
        // where FakeLoad and ScreenLoadedRoutine find it, then waits for StartLoading. Preload
        // routines run one after another, and the scene loads only after the last one ends.
        if (loadingTransitionInfo != null) {
            LoadingTransitionInfo info = (LoadingTransitionInfo)loadingTransitionInfo;
            GameObject loadingTransitionPrefab = Resources.Load<GameObject>("Global/P_LoadingTransition");
            loadingTransition = Instantiate(loadingTransitionPrefab).GetComponent<S_LoadingTransition>();
            loadingTransition.Initialize(info);
            yield return loadingTransition.StartLoading();
        }

        if (preLoadRoutines != null) {
            foreach (var routine in preLoadRoutines) {
                yield return StartCoroutine(routine);
            }
        }

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Needs loadingTransition set, so it must run after SwitchScene has created one. The slider
    /// moves loadSpeed units per second; with the defaults, 0 to 0.5 takes about 0.5 s. The label
    /// inside the loop shows the value from before each step, so the lines after the loop set both
    /// to the exact target.
    /// </summary>
    public IEnumerator FakeLoad (float initialValue = 0f, float targetValue = 0.5f, float loadSpeed = 1f) {
        S_LoadingTransition loading = loadingTransition;
        loading.loadingSlider.value = initialValue;
        while (loading.loadingSlider.value < targetValue) {
            yield return null;
            loading.loadingPercentage.text = (int)(loading.loadingSlider.value * 100) + "%";
            loading.loadingSlider.value = Mathf.MoveTowards(loading.loadingSlider.value, targetValue, Time.deltaTime * loadSpeed);
        }
        loading.loadingSlider.value = targetValue;
        loading.loadingPercentage.text = (int)(loading.loadingSlider.value * 100) + "%";
    }

    /// <summary>
    /// Builds a two-slot board with a 180 game time. Slot 0 is the local player, with max energy
    /// taken from the stored player experience rather than the playerLevel argument. Slot 1 is an
    /// online opponent while Photon is connected and an AI driven by oppAiSettings otherwise.
    /// </summary>
    public BattleBoard GenerateBattleBoard (AreaId areaId, DeckInfo playerDeck, List<ConsumablesInfo> playerConsumables, int playerLevel, int playerTrophy, string playerName,
                                                                                DeckInfo oppDeck, List<ConsumablesInfo> oppConsumables, int oppLevel, int oppTrophy, string oppName,
                                                                                BattleReward battleReward, BattlePenalty battlePenalty, SO_AISettings oppAiSettings) {
        PlayerBattleSettings pBattleSettings = Resources.Load<SO_PlayerBattleSettings>("21_ScriptableObjects/00_Global/PlayerBattleSettings").playerBattleSettings;
        BattleBoard battleBoard = new BattleBoard ();
        battleBoard.areaId = areaId;
        battleBoard.gameTime = 180;
        battleBoard.players = new PlayerAssets[2];
        battleBoard.reward = battleReward;
        battleBoard.penalty = battlePenalty;

        PlayerAssets playerAssets = new PlayerAssets();
        playerAssets.controlType = ControlPanelType.PLAYER;
        playerAssets.playerBattleSettings = pBattleSettings;
        playerAssets.playerBattleSettings.maxEnergy = G_FormulaOne.GetMaxEnergy(C_PlayerManager.Instance.playerData.PlayerExperience);
        playerAssets.playerDeck = playerDeck;
        playerAssets.playerId = 0;
        playerAssets.playerLevel = playerLevel;
        playerAssets.playerTrophy = playerTrophy;
        playerAssets.playerName = playerName;
        playerAssets.consumableInfos = playerConsumables;
        battleBoard.players[0] = playerAssets;

        playerAssets = new PlayerAssets();
        playerAssets.controlType = PhotonNetwork.connected ? ControlPanelType.ONLINE : ControlPanelType.AI;
        playerAssets.playerBattleSettings = pBattleSettings;
        playerAssets.playerDeck = oppDeck;
        playerAssets.playerId = 1;
        playerAssets.playerLevel = oppLevel;
        playerAssets.playerTrophy = oppTrophy;
        playerAssets.playerName = oppName;
        playerAssets.consumableInfos = oppConsumables;
        playerAssets.aiSettings = oppAiSettings;
        battleBoard.players[1] = playerAssets;

        return battleBoard;
    }

    public void ButtonSFX()
    {
        if (Locator.AudioManager != null) {
            // Plays the button sound and lowers that source's volume to 0.9.
            AudioSource as1 = Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button);
            Locator.AudioManager.ChangeAudioVolume(as1, 0.9f);
        }
    }

    public void UpgradeSFX()
    {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_UpgradeButton);
        }
    }

    public void SetActiveLoadingPopUp(bool isTrue)
    {
        // The popup is created on first use and then reused, only toggled afterwards.
        if (_loadingPopRef == null) {
            _loadingPopRef = Instantiate(loadingPopUp);
        }
        _loadingPopRef.SetActive(isTrue);
    }

    public void ShowPopupMessage(string message, Action onClickFunc = null)
    {
        // Reactivates the shared popup and restarts its PopUp animation; the message and the
        // optional click action are passed on to SetText.
        myGirlfriend.gameObject.SetActive(true);
        myGirlfriend.GetComponent<Animator>().Play("PopUp");

        if (onClickFunc != null)
        {
            myGirlfriend.SetText(message, onClickFunc);
        } else {
            myGirlfriend.SetText(message, null);
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Each load starts its own routine, so the per-scene checks above run once for every scene
        // loaded.
        StartCoroutine(ScreenLoadedRoutine(scene, mode));
    }
}
