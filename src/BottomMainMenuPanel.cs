/*
 * Drives the main menu's bottom navigation bar. It has five tab toggles, indexed in UITypeEnum
 * order, plus leaderboard and achievements buttons. Awake finds the controls by child path and
 * wires their handlers. Start pairs each toggle with its panel type in uiTypes, registers the
 * panel with the main menu controller, and dims every tab except the PVP label. A tab click
 * broadcasts PanelEvent.OnHorizontalScrollSnapGoToScreen with its enum index, and a value change
 * re-dims all labels and brightens its own. Dispatcher listeners let the tutorial and other panels
 * raise canvases, force a tab and flag a pop-up as open, which the Escape check in Update reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BottomMainMenuPanel : BasePanel
{
    public static Action<HeroId> RefreshHeroCardUI;
    public static Action<HeroId> SetNewHeroCard;

    /// <summary>
    /// Lock overlay, toggle and icon for the deck tab; LockDeckButton switches all three together,
    /// and the next three fields do the same for the shop tab.
    /// </summary>
    [SerializeField] private GameObject deckLockButton = null;
    [SerializeField] private CustomToggle deckToggleScript = null;
    [SerializeField] private Image deckBtnImg = null;
    [SerializeField] private GameObject shopLockButton = null;
    [SerializeField] private CustomToggle shopToggleScript = null;
    [SerializeField] private Image shopBtnImg = null;
    [SerializeField] private Color lockedColor;
    [SerializeField] private float swipeDelayTime = 0.5f;

    float currentSwipeTime = 0f;
    bool isCanSwipe = true;
    Color defaultColor = Color.white;

    /// <summary>
    /// Values are both indexes into uiTypes and the screen index sent to the horizontal scroll
    /// snap, so their order must match the array built in Start.
    /// </summary>
    public enum UITypeEnum
    {
        PVPPanel,
        DeckPanel,
        ShopPanel,
        SocialPanel,
        EventPanel
    }

    private Button LeaderboardButton;
    private Button AchievementsButton;

    private CustomToggle PVPToggle;
    private CustomToggle DeckToggle;
    private CustomToggle ShopToggle;
    private CustomToggle SocialToggle;
    private CustomToggle EventToggle;

    private RectTransform rectTransform;
    private Vector3 fp;
    private Vector3 lp;
    private float dragDistance;
    /// <summary>
    /// Index of the current tab; DelayRefreshToggles leaves this one non-interactable, and the shop
    /// shortcut sets it to 2.
    /// </summary>
    private int uiTypesIndex = 0;
    Vector2 oldPosition, newPosition;
    /// <summary>
    /// Seconds the tabs stay disabled after CloseSwipePanelAndRefreshToggles before
    /// DelayRefreshToggles turns them back on.
    /// </summary>
    float togglesDelayEnableTime = 0.5f;
    /// <summary>
    /// Flips on every OnSetAsLastSibling call, so calls alternate between raising and lowering the
    /// target canvas, starting with raising.
    /// </summary>
    bool isSwitchGemTabCanvasOrder = true;
    bool isSwipeLeft = true;
    /// <summary>
    /// Set true when this panel opens achievements or the leaderboard, or by the
    /// PanelEvent.OnOpenPopUpPanel event; while true, Escape does not open the quit panel.
    /// </summary>
    bool m_isPopUpPanelOpen = false;

    /// <summary>
    /// White at half opacity, filled in Awake; used for unselected tab labels and icons.
    /// </summary>
    Color alphaColor;

    /// <summary>
    /// Pairs a panel type with the toggle that selects it.
    /// </summary>
    private class UIType
    {
        public Type Type;
        public Toggle Toggle;

        public UIType(Type type, Toggle toggle)
        {
            Type = type;
            Toggle = toggle;
        }
    }

    /// <summary>
    /// Built in Start, so handlers that index it must not run before then.
    /// </summary>
    private UIType[] uiTypes;

    int uiTypesLength;
    // current delay time 
    float currentTogglesDelayTime;
    bool isTogglesDelayEnableTimeStart = false;

    private Vector2 previousTouchPosition = new Vector2(260, 0);

    /// <summary>
    /// Locking shows the overlay, makes the toggle non-interactable and tints the icon with
    /// lockedColor. Unlocking reverses this but restores the dimmed alphaColor, not full white, so
    /// an unlocked tab looks unselected.
    /// </summary>
    public void LockDeckButton(bool isTrue)
    {
        if(isTrue)
        {
            deckLockButton.gameObject.SetActive(true);
            deckToggleScript.interactable = false;
            deckBtnImg.color = lockedColor;
        }
        else
        {
            deckLockButton.gameObject.SetActive(false);
            deckToggleScript.interactable = true;
            deckBtnImg.color = alphaColor;
        }
    }

    /// <summary>
    /// Same as LockDeckButton, for the shop tab.
    /// </summary>
    public void LockShopButton(bool isTrue)
    {
        if(isTrue)
        {
            shopLockButton.gameObject.SetActive(true);
            shopToggleScript.interactable = false;
            shopBtnImg.color = lockedColor;
        }
        else
        {
            shopLockButton.gameObject.SetActive(false);
            shopToggleScript.interactable = true;
            shopBtnImg.color = alphaColor;
        }
    }

    /// <summary>
    /// Each subscription has a matching removal in RemoveListener with the same event name and
    /// payload type; changing one without the other leaves a handler attached.
    /// </summary>
    public override void AddListener()
    {
        Framework.Common.Event.EventDispatcher.AddListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        Framework.Common.Event.EventDispatcher.AddListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        Framework.Common.Event.EventDispatcher.AddListener<int>("PanelEvent.OnSelectedToggleOffOtherToggles", OnSelectedToggleOffOtherToggles);
        Framework.Common.Event.EventDispatcher.AddListener<bool>("PanelEvent.OnOpenPopUpPanel", OnOpenPopUpPanel);
        Framework.Common.Event.EventDispatcher.AddListener<PlusButtonType>("PanelEvent.OnOpenShopPanelWithScrollValue", OnOpenShopPanelWithScrollValue);
    }

    public override void RemoveListener()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener<string>("TutorialEvent.OnSetAsLastSibling", OnSetAsLastSibling);
        Framework.Common.Event.EventDispatcher.RemoveListener<bool>("TutorialEvent.OnRestoreUiState", OnRestoreUiState);
        Framework.Common.Event.EventDispatcher.RemoveListener<int>("PanelEvent.OnSelectedToggleOffOtherToggles", OnSelectedToggleOffOtherToggles);
        Framework.Common.Event.EventDispatcher.RemoveListener<bool>("PanelEvent.OnOpenPopUpPanel", OnOpenPopUpPanel);
        Framework.Common.Event.EventDispatcher.RemoveListener<PlusButtonType>("PanelEvent.OnOpenShopPanelWithScrollValue", OnOpenShopPanelWithScrollValue);
    }

    /// <summary>
    /// path is resolved under this panel and must name an object that has both a Canvas and a
    /// GraphicRaycaster. Odd-numbered calls turn on override sorting and raycasting, so that object
    /// draws and takes clicks on its own canvas; even-numbered calls turn both off.
    /// </summary>
    private void OnSetAsLastSibling(string path)
    {
        Canvas targetCanvas = transform.Find(path).GetComponent<Canvas>();
        GraphicRaycaster targetGraphicRaycaster = targetCanvas.GetComponent<GraphicRaycaster>();

        if (isSwitchGemTabCanvasOrder)
        {
            targetCanvas.overrideSorting = true;
            targetGraphicRaycaster.enabled = true;
        }
        else
        {
            targetCanvas.overrideSorting = false;
            targetGraphicRaycaster.enabled = false;
        }

        isSwitchGemTabCanvasOrder = !isSwitchGemTabCanvasOrder;
    }

    /// <summary>
    /// Only the PVP and Deck tabs are switched; the other tabs keep their raycaster state.
    /// </summary>
    private void OnRestoreUiState(bool isOn)
    {
        PVPToggle.GetComponent<GraphicRaycaster>().enabled = isOn;
        DeckToggle.GetComponent<GraphicRaycaster>().enabled = isOn;
    }

    /// <summary>
    /// index follows UITypeEnum, 0 to 4. Clearing every tab first and then setting one leaves just
    /// that tab on; each isOn assignment that changes the value invokes the value-changed handlers,
    /// so label highlighting follows.
    /// </summary>
    void OnSelectedToggleOffOtherToggles(int index)
    {
        for (int i = 0; i < uiTypesLength; i++)
        {
            uiTypes[i].Toggle.isOn = false;
        }

        uiTypes[index].Toggle.isOn = true;
    }

    void OnOpenPopUpPanel(bool isPopUpPanelOpen)
    {
        m_isPopUpPanelOpen = isPopUpPanelOpen;
    }

    /// <summary>
    /// The PlusButtonType argument is not read here; the shop is selected as index 2, and the
    /// scroll snap is told to move to that screen.
    /// </summary>
    private void OnOpenShopPanelWithScrollValue(PlusButtonType value)
    {
        uiTypesIndex = (int)UITypeEnum.ShopPanel;
        uiTypes[uiTypesIndex].Toggle.isOn = true;
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", (int)UITypeEnum.ShopPanel);
    }

    void Start()
    {
        // Entry order must match UITypeEnum: PVP 0, Deck 1, Shop 2, Social 3, Event 4.
        uiTypes = new UIType[] { 
            new UIType(typeof(PVPPanel), PVPToggle) ,
            new UIType(typeof(DeckPanel) , DeckToggle) ,
            new UIType(typeof(ShopPanel) , ShopToggle) ,        
            new UIType(typeof(SocialPanel) , SocialToggle),        
            new UIType(typeof(EventPanel) , EventToggle),        
       
        };

        uiTypesLength = uiTypes.Length;

        // Needs the game manager and its current screen manager to exist by the time Start runs.
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().bottomMainMenuPanel = this;

        // Start runs after Awake, so alphaColor is already set; all tabs are dimmed, then the PVP
        // label, selected in Awake, is put back to full white.
        SetAllToggleImageAlpha();
        SetAllToggleTextAlpha();
        uiTypes[0].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    void Awake()
    {
        // Copying defaultColor and lowering only alpha gives white at 0.5 opacity.
        alphaColor = defaultColor;
        alphaColor.a = 0.5f;

        // isOn is set before the handlers are attached, so selecting PVP here does not run
        // OnPVPToggleValueChanged, which would index uiTypes before Start builds it.
        PVPToggle = transform.GetComponent<CustomToggle>("ToggleGroup/PVPButton");
        PVPToggle.isOn = true;
        PVPToggle.onClick.AddListener(OnPVPToggle);
        PVPToggle.onValueChanged.AddListener(OnPVPToggleValueChanged);

        DeckToggle = transform.GetComponent<CustomToggle>("ToggleGroup/DeckButton");
        DeckToggle.onClick.AddListener(OnDeckToggle);
        DeckToggle.onValueChanged.AddListener(OnDeckToggleValueChanged);

        ShopToggle = transform.GetComponent<CustomToggle>("ToggleGroup/ShopButton");
        ShopToggle.onClick.AddListener(OnShopToggle);
        ShopToggle.onValueChanged.AddListener(OnShopToggleValueChanged);

        SocialToggle = transform.GetComponent<CustomToggle>("ToggleGroup/SocialButton");
        SocialToggle.onClick.AddListener(OnSocialToggle);
        SocialToggle.onValueChanged.AddListener(OnSocialToggleValueChanged);

        EventToggle = transform.GetComponent<CustomToggle>("ToggleGroup/EventButton");
        EventToggle.onClick.AddListener(OnEventToggle);
        EventToggle.onValueChanged.AddListener(OnEventToggleValueChanged);

        LeaderboardButton = transform.GetComponent<Button>("ToggleGroup/LeaderboardButton");
        LeaderboardButton.onClick.AddListener(OnLeaderboardButton);

        AchievementsButton = transform.GetComponent<Button>("AchievementsButton");
        AchievementsButton.onClick.AddListener(OnAchievementsButton);

        // Screen.width is an int, so this is integer math: 1080 px gives 16200 / 100 = 162, and
        // 1079 px gives 16185 / 100 = 161 after truncation.
        dragDistance = Screen.width * 15 / 100;
    }

    void Update()
    {
        // Escape opens the quit dialog only when no tutorial is running, no pop-up is flagged
        // open, and the settings panel is absent or closed; the deck panel's collection buttons
        // are disabled first.
        if (Input.GetKeyDown(KeyCode.Escape) && !Locator.TutorialUIManager.IsTutorialRunning && !m_isPopUpPanelOpen && (SettingPanel.instance == null || SettingPanel.instance.isClose))
        {
            Framework.Common.Event.EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
            Locator.UIManager.OpenPanel<QuitGamePanel>();
        }
    }

    void SetAllToggleImageAlpha()
    {
        for (int i = 0; i < uiTypesLength; i++)
        {
            // Expects each tab's first child to hold its icon Image.
            uiTypes[i].Toggle.transform.GetChild(0).GetComponent<Image>().color = alphaColor;
        }
    }

    void SetAllToggleTextAlpha()
    {
        for (int i = 0; i < uiTypesLength; i++)
        {
            uiTypes[i].Toggle.GetComponentInChildren<Text>().color = alphaColor;
        }
    }

    private void OnAchievementsButton()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
        Locator.UIManager.OpenPanel<AchievementPanel>();
        m_isPopUpPanelOpen = true;
        C_GameManager.Instance.ButtonSFX();
    }
    
    private void OnLeaderboardButton()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
        Locator.UIManager.OpenPanel<LeaderboardPanel>();
        m_isPopUpPanelOpen = true;
        C_GameManager.Instance.ButtonSFX();
    }

    private void OnPVPToggle()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");

        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", (int)UITypeEnum.PVPPanel);
    }

    /// <summary>
    /// Runs whether the toggle turned on or off, since isOn is not checked. This is the only
    /// value-changed handler that also re-dims the icons; the others touch labels only.
    /// </summary>
    private void OnPVPToggleValueChanged(bool isOn)
    {
        SetAllToggleTextAlpha();
        SetAllToggleImageAlpha();

        uiTypes[0].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    private void OnDeckToggle()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnNextStep");

        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", (int)UITypeEnum.DeckPanel);
    }

    /// <summary>
    /// uiTypes[1] is the Deck tab; the handlers below follow the same pattern with index 2 for
    /// Shop, 3 for Social and 4 for Event.
    /// </summary>
    private void OnDeckToggleValueChanged(bool isOn)
    {
        SetAllToggleTextAlpha();

        uiTypes[1].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    private void OnShopToggle()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", (int)UITypeEnum.ShopPanel);
    }

    /// <summary>
    /// Asks the shop panel to reset its scroll position before the labels are refreshed.
    /// </summary>
    private void OnShopToggleValueChanged(bool isOn)
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.ResetShopPanelScrollPosition");

        SetAllToggleTextAlpha();

        uiTypes[2].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    private void OnSocialToggle()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("PanelEvent.OnHorizontalScrollSnapGoToScreen", (int)UITypeEnum.SocialPanel);
        // Also asks the social manager to load the friend list on each Social click.
        C_SocialManager.Instance.LoadFriendList(true);
    }

    private void OnSocialToggleValueChanged(bool isOn)
    {
        SetAllToggleTextAlpha();

        uiTypes[3].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    private void OnEventToggle()
    {
        // The Event tab hands off to the game event manager and sends no scroll-snap event itself.
        GameEventManager.Instance.OnEventButton();
    }
    private void OnEventToggleValueChanged(bool isOn)
    {
        SetAllToggleTextAlpha();

        uiTypes[4].Toggle.GetComponentInChildren<Text>().color = defaultColor;
    }

    /// <summary>
    /// Disables every tab and starts the timer that DelayRefreshToggles checks.
    /// </summary>
    void CloseSwipePanelAndRefreshToggles()
    {
        for (int i = 0; i < uiTypesLength; i++)
        {
            uiTypes[i].Toggle.interactable = false;
        }

        isTogglesDelayEnableTimeStart = true;
        currentTogglesDelayTime = 0;
    }

    /// <summary>
    /// Adds frame time each call. Once togglesDelayEnableTime (0.5 s) has passed since
    /// CloseSwipePanelAndRefreshToggles, it re-enables all tabs except uiTypesIndex, so the active
    /// tab cannot be clicked again. The timer also grows while no delay is pending, but
    /// CloseSwipePanelAndRefreshToggles resets it to 0.
    /// </summary>
    void DelayRefreshToggles()
    {
        currentTogglesDelayTime += Time.deltaTime;
        if (isTogglesDelayEnableTimeStart == true && currentTogglesDelayTime >= togglesDelayEnableTime)
        {
            for (int i = 0; i < uiTypesLength; i++)
            {
                uiTypes[i].Toggle.interactable = true;
            }
            uiTypes[uiTypesIndex].Toggle.interactable = false;

            isTogglesDelayEnableTimeStart = false;
            currentTogglesDelayTime = 0;
        }
    }

    public void OnESC()
    {
    }
}
