using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shop card for one of the day's heroes, sold one card at a time for gold. Each card sold raises
/// the price of the next (G_FormulaOne.ShopHeroSinglePrice), and the stock left is kept in the
/// player's shop hero data.
/// </summary>
public class ShopCardPrefab : MonoBehaviour, IPointerClickHandler
{
    private RectTransform rectTransform;

    private HeroStaticCardInfo _heroInfo;
    private int _cardRemaining;
    private int _cardPrice;

    private Text _nameText;
    private Text _priceText;
    private Text _cardRemainingText;
    private Text _cardCountText;
    private Image _imageSprite;
    private Button _buyButton;

    [SerializeField] private Vector2 scaleBig = new(1.2f, 1.2f);
    [SerializeField] private float scaleBigTime = 0.1f;
    [SerializeField] private float scaleSmallTime = 0.1f;
    private Vector2 defaultScale = new(1, 1);

    /// <summary>
    /// Both static events are removed again in OnDestroy.
    /// </summary>
    private void Awake()
    {
        ShopPanel.RefreshShopButtons += SetActiveButton;
        ShopPanel.RefreshCardPriceUI += RefreshCardPrice;
        rectTransform = GetComponent<RectTransform>();
        _nameText = transform.GetComponent<Text>("DescriptionText");
        _priceText = transform.GetComponent<Text>("GoldButton/CostText");
        _cardRemainingText = transform.GetComponent<Text>("CardRemainingText");
        _cardCountText = transform.GetComponent<Text>("CardCountText");
        _imageSprite = transform.GetComponent<Image>("CardImage/CardHeroImage");
        _buyButton = transform.GetComponent<Button>();
    }

    private void OnDestroy()
    {
        ShopPanel.RefreshShopButtons -= SetActiveButton;
        ShopPanel.RefreshCardPriceUI -= RefreshCardPrice;
    }

    /// <summary>
    /// ownedHero is null when the player has no card of this hero yet. Called again on the same
    /// card when the offers are rerolled at midnight.
    /// </summary>
    public void InitializeData(HeroStaticCardInfo heroInfo, PD_HeroData ownedHero, int cardRemaining)
    {
        _heroInfo = heroInfo;
        _nameText.text = C_LocalizationManager.instance.GetLocalizeHeroName(heroInfo.heroId.ToString());
        _imageSprite.sprite = heroInfo.heroSprite;
        SetCardCount(ownedHero);
        RefreshCardPrice(heroInfo.heroId, cardRemaining);
    }

    private void SetCardCount(PD_HeroData ownedHero)
    {
        if (ownedHero != null)
        {
            _cardCountText.text = ownedHero.heroCardCount + "/" + ownedHero.heroStats.totalCard;
        }
        else
        {
            _cardCountText.text = "0";
        }
    }

    private void RefreshCardPrice(HeroId heroId, int cardRemaining)
    {
        if (_heroInfo == null || heroId != _heroInfo.heroId) return;

        _cardRemaining = cardRemaining;
        _cardPrice = G_FormulaOne.ShopHeroSinglePrice(_heroInfo.rarity, cardRemaining);
        _cardRemainingText.text = "x" + cardRemaining;
        _priceText.text = _cardPrice.ToString();
        SetActiveButton();
    }

    private void SetActiveButton()
    {
        if (_cardRemaining <= 0 || C_PlayerManager.Instance.playerData.PlayerGold < _cardPrice)
        {
            _buyButton.interactable = false;
        }
        else
        {
            _buyButton.interactable = true;
        }
    }

    /// <summary>
    /// Takes the gold, adds one card and lowers the stock of this hero's offer, then saves the shop,
    /// the heroes and the gold together.
    /// </summary>
    private void PurchaseCard()
    {
        ShopHeroData shopHero = G_FormulaOne.GetThisShopHeroData(_heroInfo.heroId,
            C_PlayerManager.Instance.playerData.ShopHeroesData.heroesForSale);
        if (shopHero == null) return;

        HeroId heroId = _heroInfo.heroId;
        bool isNewHero = G_FormulaOne.GetThisHeroData(heroId) == null;

        C_PlayerManager.Instance.playerData.PlayerGold -= _cardPrice;
        C_PlayerManager.Instance.AddCardToCollection(heroId, 1);
        shopHero.cardRemaining--;

        if (isNewHero)
        {
            C_PlayerManager.Instance.RefreshThisHeroStats(heroId);
            if (BottomMainMenuPanel.SetNewHeroCard != null)
            {
                BottomMainMenuPanel.SetNewHeroCard(heroId);
            }
        }
        if (BottomMainMenuPanel.RefreshHeroCardUI != null)
        {
            BottomMainMenuPanel.RefreshHeroCardUI(heroId);
        }

        SetCardCount(G_FormulaOne.GetThisHeroData(heroId));
        C_PlayerManager.Instance.SaveShopHeroCard(false, 1);

        if (ShopPanel.RefreshCardPriceUI != null)
        {
            ShopPanel.RefreshCardPriceUI(heroId, shopHero.cardRemaining);
        }
        if (MainMenuPanel.RefreshPlayerUI != null)
        {
            MainMenuPanel.RefreshPlayerUI(false);
        }
        if (ShopPanel.RefreshShopButtons != null)
        {
            ShopPanel.RefreshShopButtons();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_buyButton.interactable == false) return;

        C_GameManager.Instance.ButtonSFX();

        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });

        PurchaseCard();
    }
}
