using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero of the collection on the deck page. A tap shows its Info and Use buttons: Info opens the
/// hero detail popup, Use starts moving the hero into the current deck.
/// </summary>
public class CollectionCardPrefab : MonoBehaviour
{
    public PD_HeroData thisSavedInfo;
    public HeroStaticCardInfo thisStaticInfo;
    public ExtraHeroInfo extraHeroInfo;

    private DeckPanel deckPanel;

    private Button CardButton;
    private Image HeroImage;
    private Text LevelText;
    private Text CardCountText;
    private GameObject CardButtons;
    private Button InfoButton;
    private Button UseButton;

    void Awake()
    {
        CardButton = GetComponent<Button>();
        CardButton.onClick.AddListener(OnCardButton);

        HeroImage = transform.GetComponent<Image>("HeroImage");
        LevelText = transform.GetComponent<Text>("LevelText");
        CardCountText = transform.GetComponent<Text>("CardCountText");

        CardButtons = transform.Find("CardButtons").gameObject;
        InfoButton = transform.GetComponent<Button>("CardButtons/InfoButton");
        InfoButton.onClick.AddListener(OnInfoButton);
        UseButton = transform.GetComponent<Button>("CardButtons/UseButton");
        UseButton.onClick.AddListener(OnUseButton);
    }

    public void Initialize(DeckPanel deck, PD_HeroData savedInfo, HeroStaticCardInfo staticInfo)
    {
        deckPanel = deck;
        thisSavedInfo = savedInfo;
        thisStaticInfo = staticInfo;

        // A collection card is never in the deck, so the detail popup offers Use.
        extraHeroInfo = new ExtraHeroInfo();
        extraHeroInfo.IsInUse = true;
        extraHeroInfo.CollectionCardPrefab = this;

        RefreshCard();
        ResetButtons();
    }

    public void RefreshCard()
    {
        extraHeroInfo.IsUpgradable = thisSavedInfo.CanBeUpgraded && C_PlayerManager.Instance.playerData.PlayerGold >= thisSavedInfo.heroStats.upgradeGold;

        HeroImage.sprite = thisStaticInfo.heroSprite;
        LevelText.text = C_LocalizationManager.instance.GetLocalizeLevel() + " " + thisSavedInfo.heroLevel;
        CardCountText.text = thisSavedInfo.heroCardCount + "/" + thisSavedInfo.heroStats.totalCard;
    }

    private void OnCardButton()
    {
        // Every other card hides its buttons first, so only this card shows them.
        EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
        CardButtons.SetActive(true);
        C_GameManager.Instance.ButtonSFX();
    }

    private void OnInfoButton()
    {
        Locator.UIManager.OpenPanel<HeroDetailPanel>(thisSavedInfo, thisStaticInfo, extraHeroInfo);
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        C_GameManager.Instance.ButtonSFX();
    }

    public void OnUseButton()
    {
        ResetButtons();
        deckPanel.StartMoveCard(this);
    }

    public void ResetButtons()
    {
        CardButtons.SetActive(false);
    }
}
