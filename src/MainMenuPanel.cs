/*
 * Runs the main menu's top bar: gold, gems, level and experience bar, the settings button, and the
 * plus buttons that open the shop at gold or gems. Awake finds the widgets by path. Start fills
 * them from the player data and starts the menu music with the saved mute settings. The static
 * RefreshPlayerUI action refills them whenever it is invoked while listeners are registered. Two
 * tutorial events are also handled: one toggles a child canvas's sorting override, and the other
 * turns input on the gem tab on or off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanel : BasePanel
{
    public GameObject levelUpPanel;
    public Animator anim;
    public Transform transGoldIcon;
    public Transform transGemIcon;
    public C_CurrencyParticle controllerCurrencyParticle;

    /// <summary>
    /// Static so other code can ask the open menu to redraw player info; AddListener attaches this
    /// panel's handler and RemoveListener detaches it.
    /// </summary>
    public static System.Action<bool> RefreshPlayerUI;
    public static System.Action<Timer, int, ChestSlotId> UpdateChestTimer;
    public static System.Action<int, ChestSlotId> ReduceChestTimer;
    public static System.Action<ChestSlotId> InstantOpenChest;

    private Button SettingButton;

    private Text GoldText;
    private Text GemText;
    private Text ExpText;
    private Text PlayerLevelText;
    private Slider ExpSlider;

    private Button PlusGoldButton;
    private Button PlusGemButton;

    /// <summary>
    /// Alternates on each OnSetAsLastSibling call, so the first call turns the sorting override on
    /// and the next turns it off.
    /// </summary>
    private bool isSwitchGemTabCanvasOrder = true;
    private GameObject GemTab;

    protected override void OnRefresh()
    {
        // After a 0.2 second delay, and only when no tutorial is running, gem tab input is
        // switched back on through OnRestoreUiState.
        Locator.CoroutineController.StartCoroutine(CoroutineUtils.DelaySeconds(delegate
        {
            if(!Locator.TutorialUIManager.IsTutorialRunning)
            {
                Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnRestoreUiState", true);
            }
        }, 0.2f));
    }

    public override void AddListener()
    {
        Framework.Common.Event.EventDispatcher.AddListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        Framework.Common.Event.EventDispatcher.AddListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        RefreshPlayerUI += RefreshPlayerInfoUI;
    }

    public override void RemoveListener()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        Framework.Common.Event.EventDispatcher.RemoveListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        RefreshPlayerUI -= RefreshPlayerInfoUI;
    }

    void OnSetAsLastSibling(string path)
    {
        Canvas temp = transform.Find(path).GetComponent<Canvas>();

        if (isSwitchGemTabCanvasOrder)
        {
            temp.overrideSorting = true;
        }
        else
        {
            temp.overrideSorting = false;
        }

        isSwitchGemTabCanvasOrder = !isSwitchGemTabCanvasOrder;
    }

    void OnRestoreUiState(bool isOn)
    {
        // Turning off the GraphicRaycaster stops the gem tab, including its plus button, from
        // receiving clicks.
        GemTab.GetComponent<GraphicRaycaster>().enabled = isOn;
    }

    void Awake()
    {
        SettingButton = transform.GetComponent<Button>("TopPanel/SettingButton");
        SettingButton.onClick.AddListener(OnSettingButton);

        GoldText = transform.GetComponent<Text>("TopPanel/GoldTab/Text");
        GemText = transform.GetComponent<Text>("TopPanel/GemTab/Text");
        ExpText= transform.GetComponent<Text>("TopPanel/EXPBar/Txt_EXPProgress");
        ExpSlider = transform.GetComponent<Slider>("TopPanel/EXPBar/EXPSlider");
        PlayerLevelText = transform.GetComponent<Text>("TopPanel/EXPBar/CorePart/Text");
        
        PlusGoldButton = transform.GetComponent<Button>("TopPanel/GoldTab/+Button");
        PlusGoldButton.onClick.AddListener(OnPlusGoldButton);

        PlusGemButton = transform.GetComponent<Button>("TopPanel/GemTab/+Button");
        PlusGemButton.onClick.AddListener(OnPlusGemButton);

        GemTab = transform.Find("TopPanel/GemTab").gameObject;
    }

    private void Start()
    {
        // Without player data, the texts keep their prefab values.
        if(C_PlayerManager.Instance.playerData != null)
        InitPlayerInfoUI(GoldText,GemText, ExpText, ExpSlider);

        Locator.AudioManager.StopMusic();
        Locator.AudioManager.PlayMusic(GameDefine.AudioDefine.MUSIC_BGM_Mainmenu, true);

        // Each mute flag is the inverse of the game manager's active setting, and loop effects
        // follow the SFX setting.
        Locator.AudioManager.MuteMusicAudio(!C_GameManager.Instance.MusicActive);
        Locator.AudioManager.MuteSoundAudio(!C_GameManager.Instance.SFXActive);
        Locator.AudioManager.MuteLoopEffectAudio(!C_GameManager.Instance.SFXActive);
        
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().mainMenuPanel = this;
    }

    public void IncrementGoldValue(int amount)
    {
        // Adds to the displayed number only, not to the player data; int.Parse throws if the text
        // is not a plain integer.
        GoldText.text = (int.Parse(GoldText.text) + amount).ToString();
    }

    public void IncrementGemValue(int amount)
    {
        GemText.text = (int.Parse(GemText.text) + amount).ToString();
    }

    public void OnGoldBarPressed()
    {
        anim.Play("GoldBar_Bounce");
    }

    public void OnGemBarPressed()
    {
        anim.Play("GemBar_Bounce");
    }

    private void OnPlusGoldButton()
    {
        C_GameManager.Instance.ButtonSFX();
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenShopPanelWithScrollValue", PlusButtonType.GOLD);
    }

    private void OnPlusGemButton()
    {
        C_GameManager.Instance.ButtonSFX();
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenShopPanelWithScrollValue", PlusButtonType.GEM);
    }

    private void InitPlayerInfoUI(Text goldText, Text gemText, Text expText, Slider expSlider)
    {
        goldText.text = C_PlayerManager.Instance.playerData.PlayerGold.ToString();
        gemText.text = C_PlayerManager.Instance.playerData.PlayerGems.ToString();

        // Experience is shown as progress within the current level: with 150 total experience and
        // AccumulativeLevelExp(level - 1) returning 100, the bar shows 50/nextLevelExp.
        int level = D_AllStaticDatas.ExpToLevel(C_PlayerManager.Instance.playerData.PlayerExperience);
        int nextLevelExp = G_FormulaOne.PlayerNextTotalExp(level);
        int prevTotalExp = 0;
        // Level 1 or below has no earlier level to subtract, so progress starts from 0.
        if (0 >= level - 1)
        {
            prevTotalExp = 0;
        }
        else
        {
            prevTotalExp = D_AllStaticDatas.AccumulativeLevelExp(level - 1);
        }

        // Showing the level-up panel also updates PlayerLevelOnLogin, so the panel appears once
        // for a new level rather than on every refresh.
        if (C_PlayerManager.Instance.playerData.PlayerLevelOnLogin < level)
        {
            Debug.Log("Level up...");
            GameObject newPrefab = Instantiate(levelUpPanel);
            newPrefab.GetComponent<Canvas>().worldCamera = Camera.main;
            C_PlayerManager.Instance.playerData.PlayerLevelOnLogin = level;
        }

        int temp = C_PlayerManager.Instance.playerData.PlayerExperience - prevTotalExp;

        // A negative level from ExpToLevel is shown as Maxed.
        if(level < 0)
        {
            PlayerLevelText.text = "Maxed";
        }
        else
        {
            PlayerLevelText.text = level.ToString();
        }

        expText.text = temp + "/" + nextLevelExp;
        expSlider.maxValue = nextLevelExp;
        expSlider.value = temp;
    }

    private void RefreshPlayerInfoUI(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("Play anim fly up gold...");
        }
        InitPlayerInfoUI(GoldText, GemText, ExpText, ExpSlider);
    }


    private void OnSettingButton()
    {
        // Deck panel buttons are disabled and the pop-up-open event is raised before the settings
        // panel opens; isClose is cleared on its static instance right after opening.
        Framework.Common.Event.EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");

        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", true);
        Locator.UIManager.OpenPanel<SettingPanel>();
        SettingPanel.instance.isClose = false;
        C_GameManager.Instance.ButtonSFX();
    }

    IEnumerator GemCoinFly(GameObject spawnPrefab, int spawnCounter)
    {
        yield return null;
    }
}
