/*
 * Fills a chest card from a ChestDistribution and a gem price. On every tap it plays the button
 * sound, bounces the card and opens BuyChestPanel with the stored chest and price. Nothing here
 * checks the price or the balance before the tap, so InitializeData must have run before the card
 * can be tapped.
 */
using Framework.Common.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shop card for a chest sold for gems. A tap opens BuyChestPanel with the chest and its price,
/// which checks the balance and makes the purchase.
/// </summary>
public class ShopChestPrefab : MonoBehaviour, IPointerClickHandler
{
    private RectTransform rectTransform;

    private ChestDistribution _chestDist;
    private int _chestPrice;

    private Text _nameText;
    private Text _priceText;
    private Image _imageSprite;

    [Header("References")] public Transform starShinerTransform;

    [SerializeField] private Vector2 scaleBig = new(1.2f, 1.2f);
    [SerializeField] private float scaleBigTime = 0.1f;
    [SerializeField] private float scaleSmallTime = 0.1f;
    private Vector2 defaultScale = new(1, 1);

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        _nameText = transform.GetComponent<Text>("DescriptionText");
        _priceText = transform.GetComponent<Text>("GemButton/CostText");
        _imageSprite = transform.GetComponent<Image>("CardImage/CardChestImage");
    }

    /// <summary>
    /// The name text comes from the chest's area and rarity, and priceInGems is both shown and kept
    /// for the purchase panel.
    /// </summary>
    public void InitializeData(ChestDistribution chestDist, int priceInGems)
    {
        _chestDist = chestDist;
        _chestPrice = priceInGems;
        _nameText.text = D_AllStaticDatas.GetChestDataTranslation(chestDist.area, chestDist.rarity);
        _priceText.text = priceInGems.ToString();
        _imageSprite.sprite = chestDist.chestSprite;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        C_GameManager.Instance.ButtonSFX();

        // The card grows to scaleBig and then shrinks back to 1,1; the panel opens at once, not
        // after the tween.
        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });

        Locator.UIManager.OpenPanel<BuyChestPanel>(_chestDist, _chestPrice);
        EventDispatcher.TriggerEvent("PanelEvent.OnOpenPopUpPanel", true);
    }
}
