using System.Collections.Generic;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ChestShopTests : GameTest
{
    /// <summary>
    /// Scene path of the main menu's scrolling pages; the chest slots sit on the PVP page below it.
    /// </summary>
    private const string Pages = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/";
    private const string Slots = Pages + "PVPPanel/ChestSlots/";

    private static D_PlayerData Player
    {
        get { return C_PlayerManager.Instance.playerData; }
    }

    /// <summary>
    /// The 0.5 s step after the click lets delayed UI changes land before the caller asserts.
    /// </summary>
    private static void Tap(string path)
    {
        Engine.Click(path);
        Engine.Step(0.5f);
    }

    private static void Tap(Component target)
    {
        Engine.Click(target.gameObject);
        Engine.Step(0.5f);
    }

    private static string TextAt(string path)
    {
        return Find<Text>(path).text;
    }

    /// <summary>
    /// The index counts only components whose objects are active in the hierarchy, taken in the
    /// order FindObjectsOfType returns them, so index 0 is the first visible card.
    /// </summary>
    private static T Card<T>(int index = 0) where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ElementAt(index);
    }

    /// <summary>A chest won in battle, put in a slot by the player manager as the battle result does, then shown.</summary>
    private static void WinChest(ChestRarity rarity)
    {
        // The assertion fails the test if the player manager does not place the chest, for example
        // when no slot is free.
        Assert.True(C_PlayerManager.Instance.GrantEarnedChest(AreaId.DIMENSION_1, rarity));
        RefreshSlots();
    }

    /// <summary>
    /// Raising the refresh event and stepping 1.5 s makes the slot views redraw from the player
    /// data changed outside the UI.
    /// </summary>
    private static void RefreshSlots()
    {
        Framework.Common.Event.EventDispatcher.TriggerEvent("TutorialEvent.OnRefreshS_ChestSlotData");
        Engine.Step(1.5f);
    }

    [Fact]
    public void WonChestUnlocksCountsDownAndOpensAfterAnAdCutsThreeHours()
    {
        StartLoggedIn();
        WinChest(ChestRarity.COMMON);
        // A won chest waits locked until tapped, so its timer text reads "Unlock" rather than a
        // countdown.
        Assert.Equal("Unlock", TextAt(Slots + "ChestSlot1/TimerText"));

        Tap(Slots + "ChestSlot1");
        Assert.Equal("3h", TextAt("RootUI/ChestPanel/Panel/UnlockButton/AgakAgakText"));
        Tap("RootUI/ChestPanel/Panel/UnlockButton");
        Assert.False(Engine.Find("RootUI/ChestPanel").activeSelf);
        Engine.Step(2f);
        // About 2.5 s of game time has passed since the unlock (the Tap's 0.5 s plus the 2 s
        // step), so the three-hour timer reads 02:59:57.
        Assert.Equal("02:59:57", TextAt(Slots + "ChestSlot1/TimerText"));
        // The 30 gems match one gem per six minutes left: 180 minutes / 6 = 30.
        Assert.Equal("30", TextAt(Slots + "ChestSlot1/GemCostText"));

        Tap(Slots + "ChestSlot1");
        Assert.Equal("02:59:57", TextAt("RootUI/ChestPanel/Panel/ChestTime/Text"));
        Tap("RootUI/ChestPanel/Panel/WatchAdsButton");
        Engine.Step(1.5f);
        // After the ad, the timer text is empty and the ready background shows, so the chest
        // counts as openable at once.
        Assert.Equal(string.Empty, TextAt(Slots + "ChestSlot1/TimerText"));
        Assert.True(Engine.Find(Slots + "ChestSlot1/BG/ColorBG").activeSelf);
        // One ad was watched for chest time, so the ad counter stored under "AdsChecking" is now
        // 1.
        Assert.Equal(1, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("AdsChecking"));

        int gold = Player.PlayerGold;
        Tap(Slots + "ChestSlot1");
        // Tapping a ready chest opens it: gold rises, the slot empties, the reward panel shows and
        // the slot button stops responding.
        Assert.True(Player.PlayerGold > gold);
        Assert.True(C_PlayerManager.Instance.IsSlotEmpty(ChestSlotId.CHEST_SLOT_NORMAL1));
        Assert.True(Engine.Find("RootUI/ChestCardPanel").activeSelf);
        Assert.True(Find<Button>(Slots + "ChestSlot1").interactable == false);
    }

    [Fact]
    public void OpeningNowCostsOneGemPerSixMinutesLeftAndIsRefusedWithoutEnoughGems()
    {
        StartLoggedIn();
        WinChest(ChestRarity.RARE);
        Tap(Slots + "ChestSlot1");
        Tap("RootUI/ChestPanel/Panel/UnlockButton");

        // With only 10 gems, opening now at a cost of 80 is refused: gems stay at 10, the chest
        // stays and the panel closes.
        Player.PlayerGems = 10;
        Tap(Slots + "ChestSlot1");
        Assert.Equal("80", TextAt("RootUI/ChestPanel/Panel/OpenButton/OpenWithGem/GemText"));
        Tap("RootUI/ChestPanel/Panel/OpenButton");
        Assert.Equal(10, (int)Player.PlayerGems);
        Assert.False(C_PlayerManager.Instance.IsSlotEmpty(ChestSlotId.CHEST_SLOT_NORMAL1));
        Assert.False(Engine.Find("RootUI/ChestPanel").activeSelf);

        // With 100 gems the open succeeds and leaves 100 - 80 = 20.
        Player.PlayerGems = 100;
        Tap(Slots + "ChestSlot1");
        Tap("RootUI/ChestPanel/Panel/OpenButton");
        Assert.True(C_PlayerManager.Instance.IsSlotEmpty(ChestSlotId.CHEST_SLOT_NORMAL1));
        Assert.Equal(20, (int)Player.PlayerGems);
        Assert.True(Engine.Find("RootUI/ChestCardPanel").activeSelf);
    }

    [Fact]
    public void AdsForChestTimeStopAtTheCap()
    {
        StartLoggedIn();
        // With 20 ads already counted, the watch-ad button is disabled and the remaining count
        // reads 0.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AdsChecking", 20);
        WinChest(ChestRarity.EPIC);
        Tap(Slots + "ChestSlot1");
        Tap("RootUI/ChestPanel/Panel/UnlockButton");
        Tap(Slots + "ChestSlot1");
        Assert.False(Find<Button>("RootUI/ChestPanel/Panel/WatchAdsButton").interactable);
        Assert.Equal("0", TextAt("RootUI/ChestPanel/Panel/RemainPanel/RemainValue"));
    }

    [Fact]
    public void FreeChestsWaitTheirTimeFromServerTimeAndTheCrownChestOpensAtFullCount()
    {
        StartLoggedIn();
        // The free chest is still waiting right after login, so the timer shows just under four
        // hours and the button cannot be tapped.
        Assert.StartsWith("Free Chests\n03:59:", TextAt(Slots + "FreeChestSlot1/TimerText"));
        Assert.False(Find<Button>(Slots + "FreeChestSlot1").interactable);
        Assert.True(Engine.Find(Slots + "FreeChestSlot1/TimerText").activeInHierarchy);

        PD_OwnedChestInfo free = C_PlayerManager.Instance.GetThisChestInfo(ChestSlotId.CHEST_SLOT_FREECHEST);
        // Setting the timestamp one second before server time makes the free chest due. Switching
        // the slot off and on makes it show the change, as the "ready" text then confirms.
        free.timeStamp = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8().AddSeconds(-1).ToString();
        Engine.Find(Slots + "FreeChestSlot1").SetActive(false);
        Engine.Find(Slots + "FreeChestSlot1").SetActive(true);
        Engine.Step(1.5f);
        Assert.Equal("Free Chest ready!", TextAt(Slots + "FreeChestSlot1/TimerText"));
        int gold = Player.PlayerGold;
        Tap(Slots + "FreeChestSlot1");
        Assert.True(Player.PlayerGold > gold);
        // The slot is not empty after opening, and no free chests are left to unlock.
        Assert.False(C_PlayerManager.Instance.IsSlotEmpty(ChestSlotId.CHEST_SLOT_FREECHEST));
        Assert.Equal(0, C_PlayerManager.Instance.NumOfFreeChestUnlock());

        // A crown counter of 300 is enough for the crown chest; opening it grants gold and resets
        // the counter to 0.
        Player.CrownChestCounter = 300;
        RefreshSlots();
        gold = Player.PlayerGold;
        Tap(Slots + "CrownChestSlot");
        Assert.True(Player.PlayerGold > gold);
        Assert.Equal(0, (int)Player.CrownChestCounter);
    }

    /// <summary>
    /// Totals across all heroes and all consumables, so a reward's increase can be compared with
    /// what the rolled chest lists.
    /// </summary>
    private static int HeroCards()
    {
        return Player.PlayerHeroes.allHeroCollections.Sum(h => h.heroCardCount);
    }

    private static int Consumables()
    {
        return Player.PlayerConsumables.consumablesList.Sum(c => c.consumableAmount);
    }

    [Fact]
    public void OpenedChestGrantsGoldGemsHeroesAndConsumablesShowsThemAndSaves()
    {
        string id = StartLoggedIn();
        WinChest(ChestRarity.EPIC);
        Tap(Slots + "ChestSlot1");
        Tap("RootUI/ChestPanel/Panel/UnlockButton");
        // Opening this epic chest right after its unlock costs 120 gems, so 1000 gems leaves 880.
        Player.PlayerGems = 1000;
        int gold = Player.PlayerGold, heroCards = HeroCards(), consumables = Consumables();

        Tap(Slots + "ChestSlot1");
        Tap("RootUI/ChestPanel/Panel/OpenButton");
        Engine.Step(3f);

        // The chest rolled by the chest system is the reference for every gain checked below; its
        // gemAmount is 0, so the only change in gems is the opening cost.
        Chest chest = Find<ChestCardPanel>("RootUI/ChestCardPanel").chestsystem.reward;
        Assert.Equal(0, chest.gemAmount);
        Assert.Equal(1000 - 120, (int)Player.PlayerGems);
        Assert.Equal(gold + chest.goldamount, (int)Player.PlayerGold);
        Assert.Equal(heroCards + chest.heroget.Sum(h => h.count), HeroCards());
        Assert.Equal(consumables + chest.consumableGains.Sum(c => c.count), Consumables());
        Assert.True(chest.heroget.Count > 0 && chest.consumableGains.Count > 0);

        Transform panel = Engine.Find("RootUI/ChestCardPanel").transform;
        // Only the item rows are read, taken in their child order.
        string[] shown = Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i)).Where(c => c.name.StartsWith("ChestItemPrefab"))
            .Select(c => c.Find("Text").GetComponent<Text>().text).ToArray();
        // The panel lists the hero card counts in order, then the gold amount last; consumables
        // have no row of their own.
        Assert.Equal(chest.heroget.Select(h => h.count.ToString()).Append(chest.goldamount.ToString()), shown);

        // The new gold, gems and consumable amounts must already be saved to the player's user
        // data, under the keys PlayerGold, PlayerGem and PlayerSavedConsume.
        Assert.Equal(Player.PlayerGold.ToString(), PlayFabStandIn.GetUserData(id, "PlayerGold"));
        Assert.Equal(Player.PlayerGems.ToString(), PlayFabStandIn.GetUserData(id, "PlayerGem"));
        Assert.Contains("\"consumableAmount\":" + Player.PlayerConsumables.consumablesList.Max(c => c.consumableAmount), PlayFabStandIn.GetUserData(id, "PlayerSavedConsume"));

        Tap("RootUI/ChestCardPanel/OnPointerClickCloseChestRewardPanel");
        Assert.False(Engine.Find("RootUI/ChestCardPanel").activeSelf);
    }

    [Fact]
    public void ChestConsumablesAreRolledWithTheConsumableWeights()
    {
        StartLoggedIn();
        ChestStaticData data = D_AllStaticDatas.GetAllChestStaticData();
        foreach (ChestTypeRarityPack pack in data.chanceSettings)
        {
            foreach (ConsumableRarityIntPack cons in pack.consumablePack)
            {
                // Giving only EPIC a non-zero weight in every chest pack means any consumable
                // rolled must be EPIC if the weights are used.
                cons.value = cons.consRarity == ConsumableRarity.EPIC ? 100 : 0;
            }
        }
        ChestSystem chestSystem = Find<ChestSystem>(Pages + "PVPPanel/ChestSlots");
        Chest chest = chestSystem.GenerateChest(chestSystem.chestCheck(AreaId.DIMENSION_1, ChestRarity.COMMON));
        Assert.NotEmpty(chest.consumableGains);
        Assert.All(chest.consumableGains, c => Assert.Equal(ConsumableRarity.EPIC, D_AllStaticDatas.GetConsumableStaticInfo(c.consId).rarity));
    }

    [Fact]
    public void ShopSellsHeroCardsChestsGoldAndAdGemsAndAnUnpaidGemPackGrantsNothing()
    {
        string id = StartLoggedIn();
        Engine.Step(1f);

        ShopCardPrefab heroCard = Card<ShopCardPrefab>();
        HeroId hero = Player.ShopHeroesData.heroesForSale[0].heroId;
        // The first hero offer costs 2 gold. Buying it takes the player from 500 to 498 gold, adds
        // one card, drops the stock from 100 to 99, raises the next price to 5 and saves the new
        // stock.
        Assert.Equal("2", heroCard.transform.Find("GoldButton/CostText").GetComponent<Text>().text);
        Tap(heroCard);
        Engine.Step(1.5f);
        Assert.Equal(498, (int)Player.PlayerGold);
        Assert.Equal(1, Player.GetHeroDataByHeroId(hero).heroCardCount);
        Assert.Equal("x99", heroCard.transform.Find("CardRemainingText").GetComponent<Text>().text);
        Assert.Equal("5", heroCard.transform.Find("GoldButton/CostText").GetComponent<Text>().text);
        Assert.Contains("\"cardRemaining\":99", PlayFabStandIn.GetUserData(id, "PlayerShopHeroes"));

        Tap(Card<ShopChestPrefab>());
        // The shop chest costs 60 gems, so the starting 200 gems drops to 140, and the chest opens
        // at once.
        Assert.Equal("60", TextAt("RootUI/BuyChestPanel/Panel/BuyButton/CostText"));
        Tap("RootUI/BuyChestPanel/Panel/BuyButton");
        Assert.Equal(140, (int)Player.PlayerGems);
        Assert.True(Engine.Find("RootUI/ChestCardPanel").activeSelf);
        Assert.True(Player.PlayerGold > 498);
        Tap("RootUI/BuyChestPanel/Panel/XButton");

        int gold = Player.PlayerGold;
        Tap(Card<ShopGoldPrefab>());
        // The gold card asks for confirmation first and changes nothing until confirmed; then 1000
        // gold costs 20 gems, taking gems from 140 to 120.
        Assert.Equal("Buy 1 000 gold for 20 gems?", TextAt("RootUI/ConfirmPurchasePanel/Panel/MessageText"));
        Assert.Equal(gold, (int)Player.PlayerGold);
        Tap("RootUI/ConfirmPurchasePanel/Panel/ConfirmButton");
        Assert.Equal(gold + 1000, (int)Player.PlayerGold);
        Assert.Equal(120, (int)Player.PlayerGems);

        Tap(Card<ShopGemPrefab_WatchAd>());
        // The confirmed ad adds 5 gems: 120 + 5 = 125.
        Assert.Equal("Watch an ad to get 5 gems?", TextAt("RootUI/ConfirmAdsPanel/Panel/MessageText"));
        Tap("RootUI/ConfirmAdsPanel/Panel/ConfirmButton");
        Engine.Step(1f);
        Assert.Equal(125, (int)Player.PlayerGems);

        ShopGemPrefab pack = Object.FindObjectsOfType<ShopGemPrefab>().First(g => !(g is ShopGemPrefab_WatchAd));
        Tap(pack);
        Engine.Step(1f);
        Assert.Equal(125, (int)Player.PlayerGems);
        Assert.Empty(UnityPurchasingStandIn.Purchases);
        Assert.Equal("125", PlayFabStandIn.GetUserData(id, "PlayerGem"));
    }

    [Fact]
    public void AGemPackDeclinedEarlierIsNotPaidWithTheNextPurchase()
    {
        StartLoggedIn();
        Engine.Step(1f);
        ShopGemPrefab[] packs = Object.FindObjectsOfType<ShopGemPrefab>().Where(g => !(g is ShopGemPrefab_WatchAd)).ToArray();
        Tap(packs[0]);
        Engine.Step(1f);
        // The first pack was declined while NextPurchaseSucceeds was false. Only the second pack
        // is paid, so the gems go from 200 to 200 + 500 = 700, with nothing added for the first.
        UnityPurchasingStandIn.NextPurchaseSucceeds = true;
        Tap(packs[1]);
        Engine.Step(1f);
        Assert.Equal(200 + 500, (int)Player.PlayerGems);
    }

    [Fact]
    public void AdGemsStopAtTheDailyCap()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AdsChecking", 20);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("UpdateDate", System.DateTime.UtcNow.AddDays(1).ToString());
        StartLoggedIn();
        Engine.Step(1f);
        ShopGemPrefab_WatchAd card = Card<ShopGemPrefab_WatchAd>();
        // With 20 ads already counted, the ad card is disabled, tapping it opens no confirmation
        // and gems stay at 200.
        Assert.False(card.GetComponent<Button>().interactable);
        Tap(card);
        Assert.True(Engine.Find("RootUI/ConfirmAdsPanel") == null || !Engine.Find("RootUI/ConfirmAdsPanel").activeSelf);
        Assert.Equal(200, (int)Player.PlayerGems);
    }

    [Fact]
    public void ChestsInTheHighestDimensionCostGemsAndNeedEnoughOfThem()
    {
        StartLoggedIn(5000);
        Engine.Step(1f);
        ShopChestPrefab[] chests = Object.FindObjectsOfType<ShopChestPrefab>();
        // The three gem prices keep fixed ratios: 264 is 3 × 88, and 1584 is 6 × 264.
        Assert.Equal(new[] { "88", "264", "1584" }, chests.Select(c => c.transform.Find("GemButton/CostText").GetComponent<Text>().text));
        Tap(chests[2]);
        // 200 gems are fewer than 1584, so the buy button is disabled, a tap changes nothing and
        // no reward panel is created.
        Assert.False(Find<Button>("RootUI/BuyChestPanel/Panel/BuyButton").interactable);
        Tap("RootUI/BuyChestPanel/Panel/BuyButton");
        Assert.Equal(200, (int)Player.PlayerGems);
        Assert.True(Engine.Find("RootUI/ChestCardPanel") == null);
    }

    [Fact]
    public void HeroOffersAreRolledAgainOnANewDay()
    {
        // A saved shop state from an old timestamp with a single offer is replaced at login by
        // today's timestamp and four fresh offers.
        string stale = "{\"timestamp\":\"1\",\"heroesForSale\":[{\"heroId\":10,\"cardRemaining\":3}]}";
        StartLoggedIn(userData: new Dictionary<string, string> { { "PlayerShopHeroes", stale } });
        Engine.Step(1f);
        Assert.Equal(G_FormulaOne.GetTodayInString(), Player.ShopHeroesData.timestamp);
        Assert.Equal(4, Player.ShopHeroesData.heroesForSale.Count);

        ShopCardPrefab heroCard = Card<ShopCardPrefab>();
        Tap(heroCard);
        Assert.Equal("x99", heroCard.transform.Find("CardRemainingText").GetComponent<Text>().text);
        // Running the next-day routine restores the bought offer's stock from 99 to 100, both on
        // the card and in the data.
        ShopPanel.instance.StartCoroutine(ShopPanel.instance.OnNextDayReached());
        Engine.Step(0.5f);
        Assert.Equal("x100", heroCard.transform.Find("CardRemainingText").GetComponent<Text>().text);
        Assert.Equal(100, Player.ShopHeroesData.heroesForSale[0].cardRemaining);
    }

    [Fact]
    public void EventFromTitleDataShowsItsRewardsAndAClaimPlaysTheOpenChestScreen()
    {
        StartLoggedIn();
        const string eventPanel = Pages + "EventPanel/";
        Tap("RootUI/BottomMainMenuPanel/ToggleGroup/EventButton");
        Engine.Step(1f);
        // The event's name, tier rewards and five-step goal come from title data; with no
        // progress, tier 1 cannot be claimed.
        Assert.Equal("Squarrel Day", TextAt(eventPanel + "EventNameText"));
        Assert.StartsWith("Ends in ", TextAt(eventPanel + "EventTimerText"));
        Assert.Equal("0/5", TextAt(eventPanel + "ProgressText"));
        Assert.Equal("x30", TextAt(eventPanel + "Tiers/Tier1/RewardAmountText"));
        Assert.Equal("x90", TextAt(eventPanel + "Tiers/Tier5/RewardAmountText"));
        Assert.False(Find<Button>(eventPanel + "Tiers/Tier1/ClaimButton").interactable);

        // Saving progress once raises it to 1/5, which makes tier 1 claimable after the panel
        // refreshes.
        GameEventManager.Instance.SaveEventProgress();
        GameEventManager.Instance.eventPanel.Refresh();
        Assert.Equal("1/5", TextAt(eventPanel + "ProgressText"));
        int squarrel = Player.GetHeroDataByHeroId(HeroId.SQUARREL).heroCardCount;
        Tap(eventPanel + "Tiers/Tier1/ClaimButton");
        // The tier 1 claim adds 30 Squarrel cards, hides its button and marks claimed[0] as 1.
        Assert.Equal(squarrel + 30, Player.GetHeroDataByHeroId(HeroId.SQUARREL).heroCardCount);
        Assert.False(Engine.Find(eventPanel + "Tiers/Tier1/ClaimButton").activeSelf);
        Assert.Equal(1, Player.PlayerEventProgress.claimed[0]);

        // While the open-chest screen plays, the main UI canvas is off. Each Canceller tap moves
        // the screen to its next step until it closes and the canvas comes back.
        Assert.False(Find<Canvas>("RootUI").enabled);
        Assert.True(StepUntil(() => Engine.Find("P_OpenChest(Clone)").activeSelf, 1f));
        Engine.Step(1f);
        Tap("P_OpenChest(Clone)/Canceller");
        Engine.Step(2f);
        Assert.Equal("x30", TextAt("P_OpenChest(Clone)/RewardInfo/Count"));
        Tap("P_OpenChest(Clone)/Canceller");
        Engine.Step(1f);
        Assert.Equal("+30", TextAt("P_OpenChest(Clone)/RewardRowOne/Reward1/Count"));
        Tap("P_OpenChest(Clone)/Canceller");
        Assert.True(StepUntil(() => !Engine.Find("P_OpenChest(Clone)").activeSelf, 2f));
        Assert.True(Find<Canvas>("RootUI").enabled);
    }

    [Fact]
    public void EventBattleIsAnAIBattleTaggedEvent()
    {
        StartLoggedIn();
        Tap("RootUI/BottomMainMenuPanel/ToggleGroup/EventButton");
        Engine.Step(1f);
        // A single frame after the click is enough for the battle board to exist. The test then
        // checks that it carries the "event" tag, that the second player is AI-controlled and that
        // the event is marked as played.
        Engine.Click(Pages + "EventPanel/BattleButton");
        Engine.Frame();
        BattleBoard board = C_GameManager.Instance.battleBoard;
        Assert.True((bool)board.ContainsTag("event"));
        Assert.Equal(ControlPanelType.AI, board.players[1].controlType);
        Assert.True(GameEventManager.Instance.played);
    }
}
