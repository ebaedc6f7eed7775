/*
 * A gem shop card sold through in-app purchase. A click plays a scale bounce, subscribes
 * PurchaseGem to IAPManager's success event and requests the product stored in _iapId. On success,
 * PurchaseGem unsubscribes, adds _gemsReceive to the player's gems and saves, passing
 * PurchaseGemSuccess as the save callback. PurchaseGemSuccess then sends gem particles from the
 * card to the main menu gem icon. InitializeData must run before a click so the amount, labels and
 * product id are set, and Start must run before PurchaseGemSuccess.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopGemPrefab : MonoBehaviour, IPointerClickHandler
{
    private C_ScreenManager screenManager;

    private C_MainMenu controllerMainMenu;
    /// <summary>
    /// Both InitializeData overloads put this in front of the price label; Awake sets it to empty,
    /// so the price shows exactly as passed.
    /// </summary>
    protected string prefixPriceText;

    protected Action BuyGems;
    protected string _confirmationText;
    protected RectTransform rectTransform;

    /// <summary>
    /// The total gems credited on purchase and passed to the particle batch; only InitializeData
    /// sets it.
    /// </summary>
    protected int _gemsReceive;
    protected int _gemValuePerInstance;
    protected float _gemParticleSpawnRate;

    protected Text _nameText;
    protected Text _priceText;
    protected Image _imageSprite;
    protected string _iapId;

    [Header("References")] public Transform starShinerTransform;

    /// <summary>
    /// A click scales the card up to scaleBig over scaleBigTime, then back to defaultScale over
    /// scaleSmallTime; with the defaults that is 1.2x over 0.1s, then 1x over 0.1s.
    /// </summary>
    [SerializeField] protected Vector2 scaleBig = new(1.2f, 1.2f);
    [SerializeField] protected float scaleBigTime = 0.1f;
    [SerializeField] protected float scaleSmallTime = 0.1f;
    protected Vector2 defaultScale = new(1, 1);

    protected virtual void Awake()
    {
        prefixPriceText = String.Empty;
        rectTransform = GetComponent<RectTransform>();
        _nameText = transform.GetComponent<Text>("DescriptionText");
        _priceText = transform.GetComponent<Text>("GemButton/CostText");
        _imageSprite = transform.GetComponent<Image>("CardImage/CardGemImage");
    }

    private void Start()
    {
        BuyGems += PurchaseGem;
        // PurchaseGemSuccess depends on these references, so a purchase that completes before
        // Start has run would find them unset.
        screenManager = C_GameManager.Instance.currentScreenManager;
        controllerMainMenu = screenManager.GetGameController<C_MainMenu>();
    }

    private void PurchaseGem()
    {
        // Unsubscribing first means a later success event from another purchase does not credit
        // this card again; OnPointerClick subscribes again on each click.
        if (IAPManager.instance != null) IAPManager.instance.onPurchaseSuccess -= PurchaseGem;
        C_PlayerManager.Instance.playerData.PlayerGems += _gemsReceive;
        C_PlayerManager.Instance.SaveGoldAndGem(true, PurchaseGemSuccess);
        // Lets other cards react to the new gem balance; ShopGoldPrefab, for example, re-evaluates
        // whether its gem-priced button is affordable.
        if (ShopPanel.RefreshShopButtons != null) ShopPanel.RefreshShopButtons();
    }

    public void PurchaseGemSuccess()
    {
        // The callback adds the value it receives to the displayed gem count and plays the bar's
        // bounce animation, so the shown total catches up to the saved balance through the
        // particles.
        screenManager.GetGameController<C_CurrencyParticle>().CreateBatchCPGem(
            transform.position,
            controllerMainMenu.mainMenuPanel.transGemIcon.position,
            _gemsReceive,
            _gemValuePerInstance,
            _gemParticleSpawnRate,
            value =>
            {
                controllerMainMenu.mainMenuPanel.IncrementGemValue(value);
                controllerMainMenu.mainMenuPanel.anim.Play("GemBar_Bounce");
            }
        );
    }

    public virtual void InitializeData(int gemsGet, Sprite gemSprite, string _price, string iapId,
        int gemValuePerInstance, float gemParticleSpawnRate)
    {
        _gemsReceive = gemsGet;
        _gemValuePerInstance = gemValuePerInstance;
        _gemParticleSpawnRate = gemParticleSpawnRate;
        // Concatenating with an empty string turns the count into text, e.g. 500 becomes "500".
        _nameText.text = gemsGet + string.Empty;
        _priceText.text = prefixPriceText + _price;
        _imageSprite.sprite = gemSprite;
        _iapId = iapId;
    }

    /// <summary>
    /// Unlike the string overload, this one leaves _iapId unchanged. A float price such as 4.99f is
    /// formatted with the current culture.
    /// </summary>
    public virtual void InitializeData(int gemsGet, Sprite gemSprite, float _price, int gemValuePerInstance,
        float gemParticleSpawnRate)
    {
        _gemsReceive = gemsGet;
        _gemValuePerInstance = gemValuePerInstance;
        _gemParticleSpawnRate = gemParticleSpawnRate;
        _nameText.text = gemsGet + string.Empty;
        _priceText.text = prefixPriceText + _price;
        _imageSprite.sprite = gemSprite;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        C_GameManager.Instance.ButtonSFX();

        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });

        // Removing before adding keeps a single subscription however many times the card is
        // clicked; removing a handler that is not subscribed has no effect.
        IAPManager.instance.onPurchaseSuccess -= PurchaseGem;
        IAPManager.instance.onPurchaseSuccess += PurchaseGem;
        IAPManager.instance.BuyProduct(_iapId);
    }
}
