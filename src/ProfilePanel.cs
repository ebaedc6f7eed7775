/*
 * Shows the player's profile popup. Each time the panel is enabled, it fills the stat texts from
 * player and static data and shows the current area's image and localized name. Closing through
 * the X button or Escape closes the panel through the UI manager, signals that the popup is closed
 * and fires refreshConsUI; a click anywhere on the panel also fires refreshConsUI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;
using Framework.Common.Event;

public class ProfilePanel : PopUpPanel, IPointerClickHandler
{

    private Image DimensionImage;
    private Image Logo;
    private Text ClanName;
    public Text PlayerName;
    public Text PlayerLevel;
    public Text CurrentTrophiesPanelText;
    public Text MainTowerHpText;
    public Text MaxEnergyText;
    public Text WinsText;
    public Text CardsFoundText;
    public Text ItemsFoundText;
    public Text HighestTrophiesText;
    public Text MatchPlayedText;
    public Text txtDimensionName;
    public Text txtDimensionNumber;
    public Localize dimensionNameLocInst;
    public Localize dimensionNumLocInst;
    /// <summary>
    /// Cached in Awake; OnRefresh reads only the name from it.
    /// </summary>
    private D_PlayerData playerData;
    private Button XButton;

    private RectTransform rectTransform;

    public static System.Action refreshConsUI = null;
    public static System.Action refreshConsAmount = null;

    public GameObject _consPrefab;

    public GameObject _descriptionBox;

    /// <summary>
    /// Updates only the name; the other stats are refreshed by InitProfileUI on enable.
    /// </summary>
    protected override void OnRefresh()
    {
        PlayerName.text = playerData.PlayerName;
    }

    private void Awake()
    {
        playerData = C_PlayerManager.Instance.playerData;
        rectTransform = GetComponent<RectTransform>();
        XButton = transform.GetComponent<Button>("Panel/XButton");
        XButton.onClick.AddListener(OnXButton);

        DimensionImage = transform.GetComponent<Image>("Panel/Content/LeftPanel/DimensionImage");
        Logo = transform.GetComponent<Image>("Panel/Content/Logo");

        ClanName = transform.GetComponent<Text>("Panel/Content/ClanName");
    }

    /// <summary>
    /// Escape acts like the X button while the panel is active.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnXButton();
        }
    }

    

    /// <summary>
    /// Refreshing on every enable keeps the numbers current each time the popup reopens; the base
    /// call runs first.
    /// </summary>
    protected override void OnEnable()
    {
        
        base.OnEnable();
        InitProfileUI();
    }



    private void OnXButton()
    {
        Locator.UIManager.ClosePanel(GetType());
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", false);
        if (refreshConsUI != null)
        {
            refreshConsUI();
        }

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Button_Close);
        }

    }

    /// <summary>
    /// Any click on the panel fires refreshConsUI when something is registered.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(refreshConsUI != null)
        {
            refreshConsUI();
        }
    }



    private void InitProfileUI()
    {
        // When the player manager is absent, the whole fill is skipped and the texts keep their
        // previous values.
        if(C_PlayerManager.Instance != null)
        {

        D_PlayerData _playerData = C_PlayerManager.Instance.playerData;

        PlayerLevel.text = _playerData.PlayerLevelOnLogin.ToString();

        HighestTrophiesText.text = _playerData.PlayerHighestTrophy.ToString();
        // Health is converted to an integer for display. Convert.ToInt32 rounds to nearest, with
        // ties going to even: 1234.6 shows as 1235 and 1234.5 as 1234.
        MainTowerHpText.text = System.Convert.ToInt32(G_FormulaOne.GetMainBatteryHealth(_playerData.PlayerLevelOnLogin)).ToString();
        MaxEnergyText.text = G_FormulaOne.GetMaxEnergy(_playerData.PlayerLevelOnLogin).ToString();

        // Shown as owned over total, for example "12/40".
        CardsFoundText.text = _playerData.PlayerHeroes.allHeroCollections.Count.ToString() + "/" + D_AllStaticDatas.AllStaticHeroCount();
        ItemsFoundText.text = C_PlayerManager.Instance.GetUnlockedConsumables() + "/" + D_AllStaticDatas.GetAllConsumablesInfo().Count;

        CurrentTrophiesPanelText.text = _playerData.PlayerTrophies.ToString();
        WinsText.text = _playerData.PlayerAddInfo.totalWins.ToString();
        MatchPlayedText.text = _playerData.PlayerAddInfo.matchPlayed.ToString();

        AreaStaticInfo areaInfo;

        // Before tutorial step 5 the first area is shown, whatever the player's Dimension is.
        if (C_PlayerManager.Instance.playerData.TutorialProgress < 5)
        {
            areaInfo = D_AllStaticDatas.GetAreaInfo(AreaId.DIMENSION_0);
        }
        else
        {
            areaInfo = D_AllStaticDatas.GetAreaInfo(C_PlayerManager.Instance.Dimension);
        }

        DimensionImage.sprite = areaInfo.areaSprite;
        C_LocalizationManager.instance.LocalizeDimensions(areaInfo.areaId, dimensionNameLocInst, dimensionNumLocInst);
        }
    }
}
