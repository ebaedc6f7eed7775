/*
 * Builds the shop's scrolling content in sections: hero cards, chests, gem packs once the in-app
 * store reports its products, then gold packs. InitializeShopPanel must run first. It sets the
 * static instance, caches the scroll view, starts the daily countdown and starts the
 * InitializeShop coroutine. The countdown targets the next midnight on the server's UTC+8 clock.
 * When it ends, it restarts and rolls new hero offers into the existing cards. Dispatcher events
 * let other code reset the scroll or jump it to the gem or gold section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : BasePanel
{
    public static Action<HeroId, int> RefreshCardPriceUI;
    public static Action RefreshShopButtons;

    public GameObject categoryBGPrefab;
    public GameObject shopContainer, shopPromoPrefab;
    public Transform spawnContainerPos;
    public GameObject shopTimerObj;
    public RectTransform scrollViewContent;
    public Text txtShopTimer;
    /// <summary>
    /// Gem amount for the watch-ad entry in the store-driven InitGemForSale overload; the
    /// parameterless overload uses a literal 5 instead.
    /// </summary>
    public int watchAdsGemReceive = 5;
    public Sprite gemAds;

    Vector2 zeroPosition = new Vector2(0,0);
    /// <summary>
    /// Scratch vector that the scroll-jump methods use to copy the content's anchored position,
    /// change y, and write it back.
    /// </summary>
    Vector3 tempPos = new Vector3();

    /// <summary>
    /// Assigned in InitializeShopPanel rather than Awake, so it stays null until the panel is
    /// initialized.
    /// </summary>
    public static ShopPanel instance;
    /// <summary>
    /// InitializeShop polls this every frame and builds the gold section only after it becomes
    /// true.
    /// </summary>
    public bool loaded = false;

    ScrollRect scrollRect;
    Transform scrollRectContent;
    [SerializeField]
    Scrollbar Scrollbar;

    float heightCounter;
    /// <summary>
    /// Starts at 800, but InitializeShopPanel replaces it with the content grid's vertical spacing
    /// plus 100.
    /// </summary>
    float _categorySpacing = 800f;
    float beforeGemContainerSize;

    List<ShopCardPrefab> shopCardPrefabs = new List<ShopCardPrefab>();
    /// <summary>
    /// Hero cards in creation order; Test reinitializes them by index when the daily offers change.
    /// </summary>
    List<ShopCardPrefab> shopCardList = new List<ShopCardPrefab>();

    /// <summary>
    /// Handle of the running countdown, kept so InitializeShopTimer can stop it before starting
    /// another.
    /// </summary>
    Coroutine _shopTimerRoutine;
    TimeSpan _timeLeft;

    #region events

    /// <summary>
    /// Subscribes the scroll reset and scroll-to-section handlers; RemoveListener must remove the
    /// same pair with the same event names.
    /// </summary>
    public override void AddListener()
    {
        Framework.Common.Event.EventDispatcher.AddListener("PanelEvent.ResetShopPanelScrollPosition",ResetShopPanelScrollPosition);
        Framework.Common.Event.EventDispatcher.AddListener<PlusButtonType>("PanelEvent.OnOpenShopPanelWithScrollValue", OnOpenShopPanelWithScrollValue);
    }

    public override void RemoveListener()
    {
        Framework.Common.Event.EventDispatcher.RemoveListener("PanelEvent.ResetShopPanelScrollPosition", ResetShopPanelScrollPosition);
        Framework.Common.Event.EventDispatcher.RemoveListener<PlusButtonType>("PanelEvent.OnOpenShopPanelWithScrollValue", OnOpenShopPanelWithScrollValue);
    }

    #endregion

    #region callbacks

    /// <summary>
    /// Only GEM and GOLD move the scroll; any other button type leaves it unchanged.
    /// </summary>
    void OnOpenShopPanelWithScrollValue(PlusButtonType buttonType)
    {
        switch (buttonType)
        {
            case PlusButtonType.GEM:
                GetGemContainerYPos();
                break;
            case PlusButtonType.GOLD:
                GetGoldContainerYPos();
                break;
        }
    }

    void GetGemContainerYPos()
    {
        // The gem section is read as the third-from-last child, so with fewer than three children
        // the scroll stays as it is.
        if (scrollViewContent.childCount < 3) return;
        tempPos = scrollViewContent.anchoredPosition;
        // Mathf.Abs turns a child's negative anchored y into a positive content offset; for
        // example, a child at y = -2400 scrolls the content to y = 2400.
        tempPos.y = Mathf.Abs(scrollViewContent.GetChild(scrollViewContent.childCount - 3).GetComponent<RectTransform>().anchoredPosition.y);
        scrollViewContent.anchoredPosition = tempPos;
    }

    /// <summary>
    /// Uses the last child as the gold section, which InitializeShop adds last, and applies the
    /// same absolute-y rule as the gem jump.
    /// </summary>
    void GetGoldContainerYPos()
    {
        tempPos = scrollViewContent.anchoredPosition;
        tempPos.y = Mathf.Abs(scrollViewContent.GetChild(scrollViewContent.childCount - 1).GetComponent<RectTransform>().anchoredPosition.y);
        scrollViewContent.anchoredPosition = tempPos;
    }

    /// <summary>
    /// A value of 1 is the top of a vertical ScrollRect, so this returns the list to its start.
    /// </summary>
    void ResetShopPanelScrollPosition()
    {
        scrollRect.verticalNormalizedPosition = 1f;
    }
    #endregion

    #region initialization
    /// <summary>
    /// Registers this panel with the main menu controller on load, before anything calls
    /// InitializeShopPanel.
    /// </summary>
    private void Awake()
    {
        C_GameManager.Instance.currentScreenManager.GetGameController<C_MainMenu>().shopPanel = this;
    }

    public void InitializeShopPanel()
    {
        instance = this;
        scrollRect = transform.GetComponent<ScrollRect>("ScrollRect");
        scrollRectContent = scrollRect.transform.Find("Content");
        // For example, a grid spacing of 50 gives 150.
        _categorySpacing = scrollRectContent.GetComponent<GridLayoutGroup>().spacing.y + 100;
        InitializeShopTimer();
        StartCoroutine(InitializeShop());
        scrollRect.verticalScrollbar.size = 0f;
    }

    /// <summary>
    /// Heroes and chests are built at once. Gems are built in the store callback. Gold waits for
    /// loaded, which keeps it after the sections that GetGoldContainerYPos counts back from.
    /// </summary>
    public IEnumerator InitializeShop()
    {
        InitHeroesForSale();
        InitChestForSale();

        // Subscribes before Initialize so that a callback raised during Initialize still reaches
        // InitGemForSale; the overload matching the event's delegate type is the one bound.
        IAPManager.instance.onStoreInitialize += InitGemForSale;
        IAPManager.instance.Initialize();
        // No timeout: if loaded never becomes true, the gold section is never built.
        while (!loaded)
        {
            if (Debug.isDebugBuild)
                Debug.Log("Waiting for gem shop...");
            yield return null;
        }
        InitGoldForSale();
        yield return new WaitForSeconds(1f);
    }

    #endregion Initialization

    #region ShopTimer
    /// <summary>
    /// Stops any running countdown first, so only one coroutine updates the timer label.
    /// </summary>
    public void InitializeShopTimer()
    {
        if (_shopTimerRoutine != null)
        {
            StopCoroutine(_shopTimerRoutine);
        }
        _shopTimerRoutine = StartCoroutine(UpdateShopTimer());
    }

    /// <summary>
    /// Counts down to the next UTC+8 midnight. For example, at 21:15:30 the time left is 2:44:30,
    /// so the label is formatted with hours 2 and minutes 44, and it refreshes each second.
    /// </summary>
    IEnumerator UpdateShopTimer()
    {
        DateTime currentDateTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
        // Rebuilding the date from Year, Month and Day drops the time of day; AddDays(1) then
        // gives the coming midnight, rolling over month and year ends.
        DateTime tomorrow = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day).AddDays(1);
        _timeLeft = tomorrow - ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
        while (_timeLeft.TotalSeconds > 0)
        {
            _timeLeft = tomorrow - ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
            txtShopTimer.text = string.Format(C_LocalizationManager.instance.LocalizeShopTimer(), _timeLeft.Hours, _timeLeft.Minutes);
            // Leaves the loop without another one-second wait once midnight has passed.
            if(_timeLeft.TotalSeconds <= 0)
                break;
            yield return new WaitForSeconds(1f);
        }

        // The restart runs in a separate coroutine, so InitializeShopTimer stopping this finished
        // countdown's handle cannot cut off the hero refresh that follows.
        StartCoroutine(OnNextDayReached());
    }

    public IEnumerator OnNextDayReached()
    {
        // Waits until the end of the frame, then starts a fresh countdown and rolls new hero
        // offers.
        yield return new WaitForEndOfFrame();
        InitializeShopTimer();
        Test();
    }

    /// <summary>
    /// Rolls a new hero offer set for the player's dimension and saves it on the player. Each offer
    /// goes into the existing card at the same index; no cards are created, so shopCardList needs
    /// at least as many cards as the new set has heroes.
    /// </summary>
    public void Test()
    {
        PD_ShopHeroesInfo heroesSale = G_FormulaOne.GetNewShopHeroSets(C_PlayerManager.Instance.Dimension);
        C_PlayerManager.Instance.SetNewShopHeroesData(heroesSale);

        for (int i = 0; i < heroesSale.heroesForSale.Count; i++)
        {
            ShopHeroData thisHero = heroesSale.heroesForSale[i];

            PD_HeroData playerHeroData = G_FormulaOne.GetThisHeroData(thisHero.heroId);
            HeroStaticCardInfo heroCardInfo = D_AllStaticDatas.GetHeroCardInfo(thisHero.heroId);
            shopCardList[i].InitializeData(heroCardInfo, playerHeroData, thisHero.cardRemaining);
        }

    }

    #endregion

    /// <summary>
    /// For each promo id saved on the player, finds the store product with that id. If static promo
    /// data exists for it, spawns a promo container with that product's price strings and currency
    /// affixes.
    /// </summary>
    void InitPromotionsItemForSale(IAPData[] _iapDatas,string[] _prices,decimal[] _pricesVal,string _currencyPrefix, string _currencyPostFix)
    {
        List<ShopPromotionInfo> allPromoData = D_AllStaticDatas.GetAllShopPromotionData();

        for(int i = 0;i<C_PlayerManager.Instance.playerData.ShopPromoInfo.shopPromoItemId.Count;i++)
        {
            for(int j = 0;j<_iapDatas.Length;j++)
            {
                if (C_PlayerManager.Instance.playerData.ShopPromoInfo.shopPromoItemId[i] == _iapDatas[j].id)
                {
                    ShopPromotionInfo thisData = GetShopPromotionData(allPromoData, _iapDatas[j].id);
                    // A product without static promo data is skipped; break leaves the inner
                    // search, and the loop moves on to the next saved id.
                    if (thisData == null) break;
                    S_ShopPromoContainer promoContainer = Instantiate(shopPromoPrefab, spawnContainerPos, false).GetComponent<S_ShopPromoContainer>();
                    // Each new promo moves to the top of the container, so later promos end up
                    // above earlier ones.
                    promoContainer.transform.SetAsFirstSibling();
                    promoContainer.Initialize(thisData, _prices[j], _pricesVal[j], _currencyPrefix, _currencyPostFix,_iapDatas[j].id);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Linear search by shop item id that returns the first match, or null if none matches.
    /// </summary>
    ShopPromotionInfo GetShopPromotionData(List<ShopPromotionInfo>allPromoData,string _promoId)
    {
        for(int i = 0;i<allPromoData.Count;i++)
        {
            if (_promoId == allPromoData[i].shopItemId)
            {
                return allPromoData[i];
            }
        }
        return null;
    }

    #region ShopItemFunctions 

    /// <summary>
    /// Builds the hero section. If the saved offers are not from today, a new set is rolled and
    /// saved first, so the cards show current offers.
    /// </summary>
    void InitHeroesForSale()
    {
        ShopItemsContainer heroShopContainer = Instantiate(shopContainer, spawnContainerPos, false).GetComponent<ShopItemsContainer>();
        heroShopContainer.Initialize(C_LocalizationManager.instance.ShopHeroHeadTerm, shopTimerObj);
        ShopCardPrefab shopCard = Resources.Load<ShopCardPrefab>("UI/ShopCardPrefab");

        if (CheckHeroShopRefresh())
        {
            C_PlayerManager.Instance.SetNewShopHeroesData(G_FormulaOne.GetNewShopHeroSets(C_PlayerManager.Instance.Dimension));
        }

        foreach (ShopHeroData sale in C_PlayerManager.Instance.playerData.ShopHeroesData.heroesForSale)
        {
            ShopCardPrefab obj = Instantiate(shopCard, heroShopContainer.GetSpawnItemPos(), false);
            // Kept so that Test can reinitialize this card by index on the next day's refresh.
            shopCardList.Add(obj);
            PD_HeroData playerHeroData = G_FormulaOne.GetThisHeroData(sale.heroId);
            HeroStaticCardInfo heroCardInfo = D_AllStaticDatas.GetHeroCardInfo(sale.heroId);
            obj.InitializeData(heroCardInfo, playerHeroData, sale.cardRemaining);

        }
        // Moves the timer label's parent to the end of its siblings.
        txtShopTimer.transform.parent.SetAsLastSibling();

    }

    /// <summary>
    /// Builds one chest card per static chest entry, priced in gems for the player's dimension. The
    /// shine effect depends on chest type; any type outside the four cases gets none.
    /// </summary>
    void InitChestForSale()
    {
        ShopItemsContainer chestShopContainer = Instantiate(shopContainer, spawnContainerPos, false).GetComponent<ShopItemsContainer>();
        chestShopContainer.Initialize(C_LocalizationManager.instance.ShopChestHeadTerm,null);
        ShopChestPrefab shopChest = Resources.Load<ShopChestPrefab>("UI/ShopChestPrefab");
        GameObject starShiner = null;

        List<ShopChestInfo> chestData = D_AllStaticDatas.GetAllShopChestData();
        foreach (ShopChestInfo chest in chestData)
        {
            ShopChestPrefab obj = Instantiate(shopChest, chestShopContainer.GetSpawnItemPos(), false);
            ChestDistribution chestDistribution = D_AllStaticDatas.GetThisChestStaticData(chest.chestRarity, chest.areaId);
            obj.InitializeData(chestDistribution, G_FormulaOne.GetChestPriceInGem(chestDistribution.chestType, C_PlayerManager.Instance.Dimension));
            switch (chestDistribution.chestType)
            {
                case ChestType.COMMON:
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Common"), obj.starShinerTransform, false);
                    break;
                case ChestType.RARE:
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Rare"), obj.starShinerTransform, false);
                    break;
                case ChestType.EPIC:
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Epic"), obj.starShinerTransform, false);
                    break;
                case ChestType.CELL:
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Cell"), obj.starShinerTransform, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one gold pack per static entry. The shine effect depends on position: the first four
    /// packs get the low-to-highest effects, and any later packs get none.
    /// </summary>
    void InitGoldForSale()
    {
        ShopItemsContainer goldShopContainer = Instantiate(shopContainer, spawnContainerPos, false).GetComponent<ShopItemsContainer>();
        goldShopContainer.Initialize(C_LocalizationManager.instance.ShopGoldHeadTerm,null);
        ShopGoldPrefab shopGold = Resources.Load<ShopGoldPrefab>("UI/ShopGoldPrefab");
        GameObject starShiner = null;

        int index = 0;
        List<ShopGoldInfo> goldData = D_AllStaticDatas.GetAllShopGoldData();
        foreach (ShopGoldInfo gold in goldData)
        {
            ShopGoldPrefab obj = Instantiate(shopGold, goldShopContainer.GetSpawnItemPos(), false);
            obj.InitializeData((int)gold.goldReceive,gold.goldSprite,(int)gold.price,(int)gold.goldValuePerInstance,gold.goldParticleSpawnRate);
            switch (index)
            {
                case 0: //1st
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gold_Low"), obj.starShinerTransform, false);
                    break;
                case 1: //2nd
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gold_Medium"), obj.starShinerTransform, false);
                    break;
                case 2: //3rd
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gold_High"), obj.starShinerTransform, false);
                    break;
                case 3: //4th
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gold_Highest"), obj.starShinerTransform, false);
                    break;
            }
            index++;
        }
    }

    /// <summary>
    /// Store-driven gem build: a watch-ad entry first, then, in static data order, each gem pack
    /// the store returned a product for, labelled with the store's price string.
    /// </summary>
    void InitGemForSale(IAPData[] iapDatas,string[] prices,decimal[] pricesValues, string _currencyPrefix, string _currencyPostFix)
    {
        ShopItemsContainer gemShopContainer = Instantiate(shopContainer, spawnContainerPos, false).GetComponent<ShopItemsContainer>();
        gemShopContainer.Initialize(C_LocalizationManager.instance.ShopGemHeadTerm,null);
        ShopGemPrefab shopGem = Resources.Load<ShopGemPrefab>("UI/ShopGemPrefab");
        ShopGemInfo[] gemData = D_AllStaticDatas.GetAllShopGemData().ToArray();
        GameObject starShiner = null;

        // Needs at least one static gem entry: the watch-ad card borrows entry 0's per-instance
        // value and spawn rate, uses watchAdsGemReceive and gemAds, and has a price of 0.
        ShopGemPrefab watchAdsObj = Instantiate(Resources.Load<ShopGemPrefab>("UI/ShopGemPrefab_WatchAd"), gemShopContainer.GetSpawnItemPos(), false);
        watchAdsObj.InitializeData(watchAdsGemReceive, gemAds, 0f, (int)gemData[0].gemValuePerInstance, gemData[0].gemParticleSpawnRate);
        Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gold_Low"), watchAdsObj.starShinerTransform, false);

        // index counts matched packs, not static entries, so effects follow display order. If
        // static pack 1 has no store product, pack 2 gets Gem_Medium.
        int index = 0;
        for (int j = 0; j < gemData.Length; j++)
        {
            for (int i = 0; i < iapDatas.Length; i++)
            {
                // A gem pack shows only if the store returned a product with the same id. The
                // price comes from prices[i], the entry for the matching store product i.
                if (gemData[j].id == iapDatas[i].id)
                {
                    ShopGemPrefab obj = Instantiate(shopGem, gemShopContainer.GetSpawnItemPos(), false);
                    obj.InitializeData((int)gemData[j].gemReceive, gemData[j].gemSprite, prices[i],iapDatas[i].id, (int)gemData[j].gemValuePerInstance, gemData[j].gemParticleSpawnRate);
                    switch (index)
                    {
                        case 0: //1st
                            starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Low"), obj.starShinerTransform, false);
                            break;
                        case 1: //2nd
                            starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Medium"), obj.starShinerTransform, false);
                            break;
                        case 2: //3rd
                            starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_High"), obj.starShinerTransform, false);
                            break;
                        case 3: //4th
                            starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Highest"), obj.starShinerTransform, false);
                            break;
                        case 4: //cellUnlock
                            starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Chest_Cell"), obj.starShinerTransform, false);
                            break;
                    }
                    index++;
                    // Stops at the first matching product, so a store id listed twice still yields
                    // one card per static pack.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Builds gems from static data alone, with no store prices. Entry 0 only feeds the watch-ad
    /// card (5 gems, entry 0's sprite), and entries from index 1 become packs priced from static
    /// data.
    /// </summary>
    void InitGemForSale()
    {
        ShopItemsContainer gemShopContainer = Instantiate(shopContainer, spawnContainerPos, false).GetComponent<ShopItemsContainer>();
        gemShopContainer.Initialize(C_LocalizationManager.instance.ShopGemHeadTerm,null);
        ShopGemPrefab shopGem = Resources.Load<ShopGemPrefab>("UI/ShopGemPrefab");
        ShopGemInfo[] gemData = D_AllStaticDatas.GetAllShopGemData().ToArray();
        GameObject starShiner = null;

        // Starts at 1 because the watch-ad entry took Gem_Low; static entries 1 to 3 get Medium,
        // High and Highest, and later entries get no effect.
        int index = 1;
        ShopGemPrefab watchAdsObj = Instantiate(Resources.Load<ShopGemPrefab>("UI/ShopGemPrefab_WatchAd"), gemShopContainer.GetSpawnItemPos(), false);
        watchAdsObj.InitializeData(5, gemData[0].gemSprite, 0f, (int)gemData[0].gemValuePerInstance, gemData[0].gemParticleSpawnRate);
        Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Low"), watchAdsObj.starShinerTransform, false);

        for (int i = 1; i < gemData.Length; i++)
        {
            ShopGemPrefab obj = Instantiate(shopGem, gemShopContainer.GetSpawnItemPos(), false);
            obj.InitializeData((int)gemData[i].gemReceive, gemData[i].gemSprite, gemData[i].price, (int)gemData[i].gemValuePerInstance, gemData[i].gemParticleSpawnRate);
            switch (index)
            {
                case 1: //1st
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Medium"), obj.starShinerTransform, false);
                    break;
                case 2: //2nd
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_High"), obj.starShinerTransform, false);
                    break;
                case 3: //3rd
                    starShiner = Instantiate(D_AllStaticDatas.GetStarShinerPrefab("Gem_Highest"), obj.starShinerTransform, false);
                    break;
            }
            index++;
        }
    }
    #endregion
    #region CheckShopRefreshReason
    /// <summary>
    /// A plain string inequality, so a saved timestamp from any other day, earlier or later,
    /// triggers a refresh.
    /// </summary>
    bool CheckHeroShopRefresh()
    {
        bool shouldRefresh = false;
        if (G_FormulaOne.GetTodayInString() != C_PlayerManager.Instance.playerData.ShopHeroesData.timestamp)
        {
            shouldRefresh = true;
        }
        return shouldRefresh;
    }
    #endregion CheckShopRefreshReason
}
