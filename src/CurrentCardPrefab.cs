/*
 * DeckPanel creates each slot and calls Initialize with saved hero data, which may be null, and
 * the static card info; RefreshCard then fills or blanks the image and texts. A tap goes to
 * DeckPanel's move mode first, and otherwise raises the event that hides all card buttons before
 * showing this card's Info button. Info opens HeroDetailPanel with this card's ExtraHeroInfo,
 * which links back to the card.
 */
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the six slots of the current deck; an empty slot has no hero data. A tap shows the Info
/// button of a hero, or, while a collection hero is being moved, puts that hero in this slot.
/// </summary>
public class CurrentCardPrefab : MonoBehaviour
{
    public PD_HeroData thisSavedInfo;
    public HeroStaticCardInfo thisStaticInfo;
    public ExtraHeroInfo extraHeroInfo;

    private DeckPanel deckPanel;

    private Button CardButton;
    private Image HeroImage;
    private Text LevelText;
    private Text CardCountText;
    private Button InfoButton;

    void Awake()
    {
        CardButton = GetComponent<Button>();
        CardButton.onClick.AddListener(OnCardButton);

        HeroImage = transform.GetComponent<Image>("HeroImage");
        LevelText = transform.GetComponent<Text>("LevelText");
        CardCountText = transform.GetComponent<Text>("CardCountText");

        InfoButton = transform.GetComponent<Button>("InfoButton");
        InfoButton.onClick.AddListener(OnInfoButton);
    }

    public void Initialize(DeckPanel deck, PD_HeroData savedInfo, HeroStaticCardInfo staticInfo)
    {
        deckPanel = deck;
        thisSavedInfo = savedInfo;
        thisStaticInfo = staticInfo;

        // A false IsInUse makes the detail popup show "In Use".
        extraHeroInfo = new ExtraHeroInfo();
        extraHeroInfo.IsInUse = false;
        extraHeroInfo.CurrentCardPrefab = this;

        RefreshCard();
        ResetButton();
    }

    public void RefreshCard()
    {
        // An empty slot hides the image, blanks both texts and returns before IsUpgradable is set,
        // so it stays false.
        HeroImage.enabled = thisSavedInfo != null;
        if (thisSavedInfo == null)
        {
            LevelText.text = string.Empty;
            CardCountText.text = string.Empty;
            return;
        }

        // Needs both the hero's CanBeUpgraded flag and enough gold, e.g. 500 gold against an
        // upgradeGold of 600 is not upgradable; at 600 it is.
        extraHeroInfo.IsUpgradable = thisSavedInfo.CanBeUpgraded && C_PlayerManager.Instance.playerData.PlayerGold >= thisSavedInfo.heroStats.upgradeGold;

        HeroImage.sprite = thisStaticInfo.heroSprite;
        LevelText.text = C_LocalizationManager.instance.GetLocalizeLevel() + " " + thisSavedInfo.heroLevel;
        // Owned cards over the total, e.g. 12 and 20 show as 12/20.
        CardCountText.text = thisSavedInfo.heroCardCount + "/" + thisSavedInfo.heroStats.totalCard;
    }

    private void OnCardButton()
    {
        // Move mode is checked first, so even an empty slot takes the moved hero.
        if (deckPanel.IsMovingCard)
        {
            deckPanel.PlaceMovingCard(this);
            return;
        }

        // Outside move mode an empty slot ignores the tap, with no sound.
        if (thisSavedInfo == null)
        {
            return;
        }

        EventDispatcher.TriggerEvent("DeckPanelEvent.DisableCollectionAndCurrentCardsButtons");
        InfoButton.gameObject.SetActive(true);
        C_GameManager.Instance.ButtonSFX();
    }

    private void OnInfoButton()
    {
        Locator.UIManager.OpenPanel<HeroDetailPanel>(thisSavedInfo, thisStaticInfo, extraHeroInfo);
        EventDispatcher.TriggerEvent<bool>("PanelEvent.OnOpenPopUpPanel", true);
        C_GameManager.Instance.ButtonSFX();
    }

    public void ResetButton()
    {
        InfoButton.gameObject.SetActive(false);
    }
}
