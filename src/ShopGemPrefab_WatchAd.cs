/*
 * A gem card paid for by watching a rewarded ad instead of a purchase. A click, when allowed,
 * opens a confirmation panel; confirming runs WatchAdsFunc, which shows the ad. The ad's reward
 * callback credits gems, saves with the inherited particle effect and bumps a persisted reward
 * counter. Update checks every frame and enables the card only while an ad is ready and fewer than
 * 20 rewards have been counted.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopGemPrefab_WatchAd : ShopGemPrefab
{
    private Button _thisBtn;

    /// <summary>
    /// Mirrors the "AdsChecking" value in ObscuredPrefs and is compared against the cap of 20 in
    /// CheckIfGotAds.
    /// </summary>
    private ObscuredInt counter;

    /// <summary>
    /// Pointer clicks reach OnPointerClick even when the Button is not interactable, so this flag
    /// is checked there.
    /// </summary>
    private bool _interactable = true;

    private Action WatchAds;

    /// <summary>
    /// Does not call base.Awake, so it repeats the component lookups itself and also loads the
    /// button and the stored counter.
    /// </summary>
    protected override void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        _nameText = transform.GetComponent<Text>("DescriptionText");
        _priceText = transform.GetComponent<Text>("GemButton/CostText");
        _imageSprite = transform.GetComponent<Image>("CardImage/CardGemImage");
        _thisBtn = transform.GetComponent<Button>();
        counter = ObscuredPrefs.GetInt("AdsChecking");
        
        WatchAds += WatchAdsFunc;
    }

    protected void Update()
    {
        CheckIfGotAds();
    }

    /// <summary>
    /// These overrides never write the price label, so it keeps the text it has in the prefab.
    /// </summary>
    public override void InitializeData(int gemsGet, Sprite gemSprite, string _price, string iapId,
        int gemValuePerInstance, float gemParticleSpawnRate)
    {
        _gemsReceive = gemsGet;
        _gemValuePerInstance = gemValuePerInstance;
        _gemParticleSpawnRate = gemParticleSpawnRate;
        _nameText.text = gemsGet + string.Empty;
        _imageSprite.sprite = gemSprite;
        _iapId = iapId;
    }

    public override void InitializeData(int gemsGet, Sprite gemSprite, float _price, int gemValuePerInstance,
        float gemParticleSpawnRate)
    {
        _gemsReceive = gemsGet;
        _gemValuePerInstance = gemValuePerInstance;
        _gemParticleSpawnRate = gemParticleSpawnRate;
        _nameText.text = gemsGet + string.Empty;
        _imageSprite.sprite = gemSprite;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (_interactable == false) return;

        C_GameManager.Instance.ButtonSFX();

        LeanTween.scale(rectTransform, scaleBig, scaleBigTime).setOnComplete(() =>
        {
            LeanTween.scale(rectTransform, defaultScale, scaleSmallTime);
        });

        // WatchAds is the action the panel gets for confirmation; the gem amount is formatted into
        // the localized prompt.
        Locator.UIManager.OpenPanel<ConfirmAdsPanel>(
            WatchAds,
            string.Format(C_LocalizationManager.instance.GetLocalizeWatchAdsConfirm(), _gemsReceive));
    }

    private void WatchAdsFunc()
    {
        if (C_AdsManager.Instance != null)
        {
            // Gems are granted only through this reward callback, not by WatchAdsFunc itself.
            C_AdsManager.Instance.ShowRewardedAd(() => RewardPlayer());
            counter = ObscuredPrefs.GetInt("AdsChecking");
        }

        counter = ObscuredPrefs.GetInt("AdsChecking");
    }

    private void CheckIfGotAds()
    {
        if (C_AdsManager.Instance == null) return;

        // For example, with an ad ready and counter at 19 the card is enabled; after the 20th
        // reward, counter is 20 and the card is disabled on the next frame.
        if (C_AdsManager.Instance.RewardedAdsReady() && counter < 20)
        {
            _thisBtn.interactable = true;
            _interactable = true;
        }
        else
        {
            _thisBtn.interactable = false;
            _interactable = false;
        }
    }


    private void RewardPlayer()
    {
        C_PlayerManager.Instance.playerData.PlayerGems += _gemsReceive;
        C_PlayerManager.Instance.SaveGoldAndGem(true, PurchaseGemSuccess);
        if (ShopPanel.RefreshShopButtons != null) ShopPanel.RefreshShopButtons();
        // The counter is stored after each reward, so the cap carries across sessions.
        counter++;
        ObscuredPrefs.SetInt("AdsChecking", counter);
    }
}
