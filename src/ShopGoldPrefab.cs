/*
 * A gold shop card paid for with gems. InitializeData sets the gold amount, gem price, labels and
 * confirmation text, and then the button state. A click on an enabled button opens
 * ConfirmPurchasePanel with BuyGold. Confirming runs PurchaseGold, which checks the balance again,
 * moves the currencies, saves with PurchaseGoldSuccess as the callback and refreshes all shop
 * buttons. Awake subscribes to language and shop-refresh notifications, and OnDestroy removes
 * them.
 */
using System;
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopGoldPrefab : MonoBehaviour, IPointerClickHandler
{
    private C_ScreenManager screenManager;

    private C_MainMenu controllerMainMenu;
    private Action BuyGold;
    private string _confirmationText;
    private RectTransform rectTransform;

    private int _goldReceive;
    private int _goldValuePerInstance;
    private float _goldParticleSpawnRate;

    private Text _nameText;
    private Text _priceText;
    private Image _imageSprite;

    [Header("References")] public Transform starShinerTransform;

    [SerializeField] private Vector2 scaleBig = new(1.2f, 1.2f);
    [SerializeField] private float scaleBigTime = 0.1f;
    [SerializeField] private float scaleSmallTime = 0.1f;
    private Vector2 defaultScale = new(1, 1);

    private Button _buyButton;
    /// <summary>
    /// The gem cost of the gold; it stays 10000 until InitializeData overwrites it.
    /// </summary>
    private int _goldPrice = 10000;

    private void Awake()
    {
        // These subscriptions are removed in OnDestroy; otherwise the shared delegates would keep
        // calling a destroyed card.
        C_LocalizationManager.instance.RefreshUILang += RefreshBuyGoldConfirmLocalize;
        ShopPanel.RefreshShopButtons += SetActiveButton;
        rectTransform = GetComponent<RectTransform>();
        _nameText = transform.GetComponent<Text>("DescriptionText");
        _priceText = transform.GetComponent<Text>("GemButton/CostText");
        _imageSprite = transform.GetComponent<Image>("CardImage/CardGoldImage");
        _buyButton = transform.GetComponent<Button>();
    }

    private void Start()
    {
        BuyGold += PurchaseGold;
        screenManager = C_GameManager.Instance.currentScreenManager;
        controllerMainMenu = screenManager.GetGameController<C_MainMenu>();
    }

    private void OnDestroy()
    {
        ShopPanel.RefreshShopButtons -= SetActiveButton;
        C_LocalizationManager.instance.RefreshUILang -= RefreshBuyGoldConfirmLocalize;
    }

    private void SetActiveButton()
    {
        // For example, with a price of 10000, a balance of 9999 disables the button and exactly
        // 10000 enables it.
        if (C_PlayerManager.Instance.playerData.PlayerGems < _goldPrice)
        {
            _buyButton.interactable = false;
        }
        else
        {
            _buyButton.interactable = true;
        }
    }

    private void PurchaseGold()
    {
        // The balance is checked again here because it may have changed while the confirmation
        // panel was open; if it is too low, nothing is changed or saved.
        if (C_PlayerManager.Instance.playerData.PlayerGems >= _goldPrice)
        {
            C_PlayerManager.Instance.playerData.PlayerGold += _goldReceive;
            C_PlayerManager.Instance.playerData.PlayerGems -= _goldPrice;
            C_PlayerManager.Instance.SaveGoldAndGem(true, PurchaseGoldSuccess);
            // This refresh also calls this card's own SetActiveButton, so the card disables itself
            // if the remaining gems no longer cover its price.
            if (ShopPanel.RefreshShopButtons != null) ShopPanel.RefreshShopButtons();
        }
    }

    private void RefreshBuyGoldConfirmLocalize()
    {
        // Rebuilds the prompt in the new language; the gold amount goes through the visual
        // formatter, while the price is inserted as a plain number.
        _confirmationText = string.Format(C_LocalizationManager.instance.GetLocalizeShopGoldConfirm(),
            G_FormulaOne.GetGoldVisualText(_goldReceive), _goldPrice);
    }

    public void PurchaseGoldSuccess()
    {
        screenManager.GetGameController<C_CurrencyParticle>().CreateBatchCPGold(
            transform.position,
            controllerMainMenu.mainMenuPanel.transGoldIcon.position,
            _goldReceive,
            _goldValuePerInstance,
            _goldParticleSpawnRate,
            value =>
            {
                controllerMainMenu.mainMenuPanel.IncrementGoldValue(value);
                controllerMainMenu.mainMenuPanel.anim.Play("GoldBar_Bounce");
            }
        );
        // Gold reaches the bar through the particles, but the gem bar drops in one step by the
        // negated price, e.g. IncrementGemValue(-10000).
        controllerMainMenu.mainMenuPanel.IncrementGemValue(_goldPrice * -1);
    }

    public void InitializeData(int goldGet, Sprite goldSprite, int price, int goldValuePerInstance,
        float goldParticleSpawnRate)
    {
        _goldPrice = price;
        _goldReceive = goldGet;
        _goldValuePerInstance = goldValuePerInstance;
        _goldParticleSpawnRate = goldParticleSpawnRate;
        _nameText.text = G_FormulaOne.GetGoldVisualText(goldGet);
        _priceText.text = price.ToString();
        _imageSprite.sprite = goldSprite;

        // The prompt is built here as well, so it exists before any language change.
        _confirmationText = string.Format(C_LocalizationManager.instance.GetLocalizeShopGoldConfirm(),
            G_FormulaOne.GetGoldVisualText(_goldReceive), _goldPrice);
        SetActiveButton();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The handler still receives clicks when the Button is disabled, so an unaffordable card
        // returns here before any effect or panel.
        if (_buyButton.interactable == false) return;

        C_GameManager.Instance.ButtonSFX();

        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });

        Locator.UIManager.OpenPanel<ConfirmPurchasePanel>(BuyGold, _confirmationText);
        EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", true);
    }
}
