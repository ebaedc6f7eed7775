/*
 * Exercises the main menu deck page through clicks on scene paths. StartWithHeroes logs in with
 * saved hero cards and gold and keeps the returned PlayFab id. The tests then read deck slots,
 * collection cards and popup texts, and press the upgrade, use, paging and overlay controls. They
 * compare both in-memory player data and the saved user data under that id. The card helpers index
 * the children of the deck and collection content, so their meaning depends on the order the page
 * builds. One test goes on to start a battle and checks the hand of the board it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The deck page: the current deck and the collection, the hero detail popup (stats, paging, upgrade, use) and the
/// consumable detail popup. Starts from a logged-in main menu whose saved heroes are SQUARREL (in the default deck)
/// and PLATYPUSREX and HAPPYHORSIE (in the collection).
/// </summary>
public class DeckTests : GameTest
{
    private const string Deck = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/DeckPanel";
    private const string Detail = "RootUI/HeroDetailPanel/";

    /// <summary>
    /// The id returned by StartLoggedIn, used to read back saved user data.
    /// </summary>
    private string playFabId;

    /// <summary>
    /// Saved heroes: SQUARREL at level 1 with squarrelCards cards (default 5), PLATYPUSREX at level
    /// 2 with 3 cards, and HAPPYHORSIE at level 1 with none. Gold is saved as a string.
    /// </summary>
    private void StartWithHeroes(int squarrelCards = 5, int gold = 500)
    {
        PD_AllHeroCollections heroes = new PD_AllHeroCollections();
        heroes.allHeroCollections.Add(new PD_HeroData(HeroId.SQUARREL, 1, squarrelCards));
        heroes.allHeroCollections.Add(new PD_HeroData(HeroId.PLATYPUSREX, 2, 3));
        heroes.allHeroCollections.Add(new PD_HeroData(HeroId.HAPPYHORSIE, 1, 0));
        playFabId = StartLoggedIn(userData: new Dictionary<string, string>
        {
            { "PlayerAllHeroCards", JsonUtility.ToJson(heroes) },
            { "PlayerGold", gold.ToString() }
        });
    }

    private static GameObject CurrentCard(int slot)
    {
        // Slot indices count all six deck children, empty ones included; in the default deck
        // SQUARREL is in slot 2.
        return Engine.Find(Deck + "/CurrentDeck/Content").transform.GetChild(slot).gameObject;
    }

    private static GameObject CollectionCard(int index)
    {
        // Collection order as the tests see it: index 0 is PLATYPUSREX and index 1 is HAPPYHORSIE.
        return Engine.Find(Deck + "/Collection/Viewport/Content").transform.GetChild(index).gameObject;
    }

    private static string TextOf(GameObject go, string path)
    {
        return go.transform.Find(path).GetComponent<Text>().text;
    }

    private static string DetailText(string path)
    {
        return Find<Text>(Detail + path).text;
    }

    private static bool DetailOpen
    {
        // Checks for null before reading activeInHierarchy, since the panel may not exist.
        get { return Engine.Find("RootUI/HeroDetailPanel") != null && Engine.Find("RootUI/HeroDetailPanel").activeInHierarchy; }
    }

    private static void OpenDetailOfCurrentCard(int slot)
    {
        // The first click selects the card so its InfoButton shows, and the second opens the
        // popup; half a second lets it appear.
        Engine.Click(CurrentCard(slot));
        Engine.Click(CurrentCard(slot).transform.Find("InfoButton").gameObject);
        Engine.Step(0.5f);
    }

    private static void OpenDetailOfCollectionCard(int index)
    {
        Engine.Click(CollectionCard(index));
        Engine.Click(CollectionCard(index).transform.Find("CardButtons/InfoButton").gameObject);
        Engine.Step(0.5f);
    }

    private static bool QuitPromptOpen
    {
        get { GameObject quit = Engine.Find("RootUI/QuitGamePanel"); return quit != null && quit.activeInHierarchy; }
    }

    [Fact]
    public void DeckPageShowsTheCurrentDeckTheCollectionAndTheConsumables()
    {
        StartWithHeroes();

        Transform deck = Engine.Find(Deck + "/CurrentDeck/Content").transform;
        // Six slots with one hero. "5/4" means 5 cards owned of the 4 needed for the next level.
        // Empty slots show blank level text, and the deck cost is 5.
        Assert.Equal(6, deck.childCount);
        Assert.Equal("Lv. 1", TextOf(CurrentCard(2), "LevelText"));
        Assert.Equal("5/4", TextOf(CurrentCard(2), "CardCountText"));
        Assert.Equal("", TextOf(CurrentCard(0), "LevelText"));
        Assert.Equal("5", Find<Text>(Deck + "/CurrentDeck/DeckCost/Text").text);

        // The two other heroes fill the collection; the level-2 hero shows 3 of 9 cards. All
        // twelve consumables are listed.
        Assert.Equal(2, Engine.Find(Deck + "/Collection/Viewport/Content").transform.childCount);
        Assert.Equal("Lv. 2", TextOf(CollectionCard(0), "LevelText"));
        Assert.Equal("3/9", TextOf(CollectionCard(0), "CardCountText"));
        Assert.Equal(12, Engine.Find(Deck + "/Consumables/Viewport/Content").transform.childCount);

        // A tap shows that card's buttons only; an empty slot shows none.
        Engine.Click(CollectionCard(0));
        Assert.True(CollectionCard(0).transform.Find("CardButtons").gameObject.activeSelf);
        Engine.Click(CurrentCard(2));
        Assert.False(CollectionCard(0).transform.Find("CardButtons").gameObject.activeSelf);
        Assert.True(CurrentCard(2).transform.Find("InfoButton").gameObject.activeSelf);
        Engine.Click(CurrentCard(0));
        Assert.False(CurrentCard(0).transform.Find("InfoButton").gameObject.activeSelf);
    }

    [Fact]
    public void HeroDetailShowsTheStatsWithTheNextLevelsAndPagesThroughTheList()
    {
        StartWithHeroes();
        OpenDetailOfCollectionCard(0);

        Assert.True(DetailOpen);
        Assert.Equal("Platypus Rex", DetailText("Panel/Hero Name"));
        Assert.Equal("2", DetailText("Panel/LevelText"));
        // Expected values come from the same formulas with base 400 HP and 40 damage at level 2.
        // Each "+" value is the rounded level-3 value minus the rounded level-2 value.
        double hp = Math.Round(G_FormulaOne.HeroHp(2, 400));
        double dmg = Math.Round(G_FormulaOne.HeroDamage(2, 40));
        Assert.Equal(hp.ToString(), DetailText("HPPart/HPAmount"));
        Assert.Equal("+" + Math.Round(G_FormulaOne.HeroHp(3, 400) - hp), DetailText("HPPart/HPAmount/NextHPAmount"));
        Assert.Equal(dmg.ToString(), DetailText("AttackPart/AttackAmount"));
        Assert.Equal("+" + Math.Round(G_FormulaOne.HeroDamage(3, 40) - dmg), DetailText("AttackPart/AttackAmount/NextAttackAmount"));
        Assert.Equal("3/9", DetailText("Panel/HeroPart/EXPSlider/Text"));
        // The upgrade cost shown for level 2 is 27, against 8 for SQUARREL at level 1 in the
        // upgrade test.
        Assert.Equal("27", DetailText("Panel/UpgradeButton/CostText"));
        Assert.Equal("Use", DetailText("Panel/UseButton/ButtonText"));
        Assert.True(Find<Button>(Detail + "Panel/UseButton").interactable);

        // Paging stays inside the collection and stops at its ends.
        Engine.Click(Detail + "Panel/LeftButton");
        Assert.Equal("Platypus Rex", DetailText("Panel/Hero Name"));
        Engine.Click(Detail + "Panel/RightButton");
        Assert.Equal("Happy Horsie", DetailText("Panel/Hero Name"));
        Assert.Equal("1", DetailText("Panel/LevelText"));
        Engine.Click(Detail + "Panel/RightButton");
        Assert.Equal("Happy Horsie", DetailText("Panel/Hero Name"));
        Engine.Click(Detail + "Panel/LeftButton");
        Assert.Equal("Platypus Rex", DetailText("Panel/Hero Name"));

        // A tap outside the popup closes it; a hero of the current deck is shown as in use.
        Engine.Click(Detail + "OnPointerClickClose");
        Assert.False(DetailOpen);
        OpenDetailOfCurrentCard(2);
        Assert.Equal("Squarrel", DetailText("Panel/Hero Name"));
        Assert.Equal("In Use", DetailText("Panel/UseButton/ButtonText"));
        Assert.False(Find<Button>(Detail + "Panel/UseButton").interactable);
    }

    [Fact]
    public void UpgradeWithEnoughCardsAndGoldRaisesTheLevelTakesTheCostGivesExpAndIsSaved()
    {
        StartWithHeroes(squarrelCards: 5, gold: 500);
        OpenDetailOfCurrentCard(2);
        Assert.True(Find<Button>(Detail + "Panel/UpgradeButton").interactable);
        Assert.Equal("8", DetailText("Panel/UpgradeButton/CostText"));

        // With 5 cards and 500 gold: 4 cards are spent (leaving 1), 8 gold (leaving 492), and 10
        // experience is gained. The next level needs 9 cards, so the button turns off.
        Engine.Click(Detail + "Panel/UpgradeButton");

        D_PlayerData data = C_PlayerManager.Instance.playerData;
        PD_HeroData squarrel = data.GetHeroDataByHeroId(HeroId.SQUARREL);
        Assert.Equal(2, squarrel.heroLevel);
        Assert.Equal(1, squarrel.heroCardCount);
        Assert.Equal(492, data.PlayerGold);
        Assert.Equal(10, data.PlayerExperience);
        Assert.Equal("2", DetailText("Panel/LevelText"));
        Assert.Equal("1/9", DetailText("Panel/HeroPart/EXPSlider/Text"));
        Assert.False(Find<Button>(Detail + "Panel/UpgradeButton").interactable);
        Assert.Equal("Lv. 2", TextOf(CurrentCard(2), "LevelText"));
        Assert.Equal("492", Find<Text>("RootUI/MainMenuPanel/TopPanel/GoldTab/Text").text);

        // The save waits a second so that quick upgrades are sent together.
        Engine.Step(1.5f);
        PD_AllHeroCollections saved = JsonUtility.FromJson<PD_AllHeroCollections>(PlayFabStandIn.GetUserData(playFabId, "PlayerAllHeroCards"));
        PD_HeroData savedSquarrel = saved.allHeroCollections.First(h => h.heroId == HeroId.SQUARREL);
        Assert.Equal(2, savedSquarrel.heroLevel);
        Assert.Equal(1, savedSquarrel.heroCardCount);
        Assert.Equal("492", PlayFabStandIn.GetUserData(playFabId, "PlayerGold"));
        Assert.Equal("10", PlayFabStandIn.GetUserData(playFabId, "PlayerExp"));
    }

    [Theory]
    [InlineData(3, 500)]
    [InlineData(5, 7)]
    public void UpgradeIsRefusedWithTooFewCardsOrTooLittleGold(int cards, int gold)
    {
        StartWithHeroes(squarrelCards: cards, gold: gold);
        OpenDetailOfCurrentCard(2);
        Assert.False(Find<Button>(Detail + "Panel/UpgradeButton").interactable);

        Engine.Click(Detail + "Panel/UpgradeButton");

        D_PlayerData data = C_PlayerManager.Instance.playerData;
        Assert.Equal(1, data.GetHeroDataByHeroId(HeroId.SQUARREL).heroLevel);
        Assert.Equal(cards, data.GetHeroDataByHeroId(HeroId.SQUARREL).heroCardCount);
        Assert.Equal(gold, data.PlayerGold);
        Assert.Equal("1", DetailText("Panel/LevelText"));
    }

    [Fact]
    public void HeroPutIntoTheDeckIsSavedAndDealtIntoTheNextBattle()
    {
        StartWithHeroes();

        // Use from the hero detail popup, then tap an empty slot: the first empty slot takes the hero.
        OpenDetailOfCollectionCard(1);
        Engine.Click(Detail + "Panel/UseButton");
        Assert.False(DetailOpen);
        Assert.True(Engine.Find(Deck + "/SelectedCardOverlay").activeSelf);
        Engine.Click(CurrentCard(4));

        Assert.False(Engine.Find(Deck + "/SelectedCardOverlay").activeSelf);
        List<HeroId> expected = new List<HeroId> { HeroId.HAPPYHORSIE, HeroId.HERO_ID_NOHERO, HeroId.SQUARREL,
            HeroId.HERO_ID_NOHERO, HeroId.HERO_ID_NOHERO, HeroId.HERO_ID_NOHERO };
        Assert.Equal(expected, C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes);
        Assert.Equal(expected, JsonUtility.FromJson<PD_CurrentDeck>(PlayFabStandIn.GetUserData(playFabId, "PlayerCurrentDeck")).currentDeckHeroes);
        Assert.Equal("Lv. 1", TextOf(CurrentCard(0), "LevelText"));
        Assert.Equal(1, Engine.Find(Deck + "/Collection/Viewport/Content").transform.childCount);
        Assert.Equal("10", Find<Text>(Deck + "/CurrentDeck/DeckCost/Text").text);

        // Tapping a deck hero while moving swaps it out; it goes back to the collection.
        Engine.Click(CollectionCard(0));
        Engine.Click(CollectionCard(0).transform.Find("CardButtons/UseButton").gameObject);
        Engine.Click(CurrentCard(2));
        Assert.Equal(HeroId.PLATYPUSREX, C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes[2]);
        Assert.Equal("Lv. 1", TextOf(CollectionCard(0), "LevelText"));

        // The popup flag was cleared when the detail closed through Use, so Escape brings the quit prompt.
        Engine.Key("Escape");
        Engine.Step(0.2f);
        Assert.True(QuitPromptOpen);
        // The second Escape dismisses the quit prompt before the battle button is pressed.
        Engine.Key("Escape");
        Engine.Step(0.2f);

        Engine.Click("RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/PVPPanel/BattleButton");
        Assert.True(StepUntil(() =>
        {
            BattleBoard board = C_GameManager.Instance.battleBoard;
            return board != null && board.players != null && board.players.Length == 2;
        }, 30f), "no battle board was built");
        // The player's battle deck holds only the two heroes, PLATYPUSREX first, at its saved
        // level 2.
        CardInfo[] hand = C_GameManager.Instance.battleBoard.players[0].playerDeck.cards;
        Assert.Equal(new[] { HeroId.PLATYPUSREX, HeroId.HAPPYHORSIE }, hand.Select(c => c.heroId).ToArray());
        Assert.Equal(2, (int)hand[0].level);

        // The battle scene is loaded with that board.
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 10f), "the battle did not load");
    }

    [Fact]
    public void TappingTheOverlayCancelsTheMove()
    {
        StartWithHeroes();
        Engine.Click(CollectionCard(0));
        Engine.Click(CollectionCard(0).transform.Find("CardButtons/UseButton").gameObject);
        Engine.Click(Deck + "/SelectedCardOverlay");
        Assert.False(Engine.Find(Deck + "/SelectedCardOverlay").activeSelf);

        // The next tap on a deck card shows its Info button instead of placing the hero.
        Engine.Click(CurrentCard(2));
        Assert.Equal(HeroId.SQUARREL, C_PlayerManager.Instance.playerData.CurrentDeck.currentDeckHeroes[2]);
        Assert.True(CurrentCard(2).transform.Find("InfoButton").gameObject.activeSelf);
    }

    [Fact]
    public void ItemDetailShowsTheConsumableAndClosesBackToTheMenu()
    {
        StartWithHeroes();
        // The child index in the consumables list is taken from JOLLY_BOMB's position in the
        // static consumable list.
        int jollyBomb = D_AllStaticDatas.GetAllConsumablesInfo().FindIndex(c => c.type == ConsumableType.JOLLY_BOMB);
        Engine.Click(Engine.Find(Deck + "/Consumables/Viewport/Content").transform.GetChild(jollyBomb).gameObject);
        Engine.Step(0.5f);

        Assert.True(Engine.Find("RootUI/ItemDetailPanel").activeInHierarchy);
        Assert.Equal("Jolly Bomb", Find<Text>("RootUI/ItemDetailPanel/Name/Text").text);
        Assert.Equal("Common", Find<Text>("RootUI/ItemDetailPanel/Rarity/Text").text);
        Assert.Equal("Cooldown: 15s", Find<Text>("RootUI/ItemDetailPanel/Effects/Cooldown/Description").text);
        Assert.NotEqual("", Find<Text>("RootUI/ItemDetailPanel/Panel/DescriptionPart/DescriptionText").text);

        // While the popup is open Escape closes it, not the menu; the next Escape asks to quit.
        Engine.Key("Escape");
        Engine.Step(0.2f);
        Assert.False(Engine.Find("RootUI/ItemDetailPanel").activeInHierarchy);
        Assert.False(QuitPromptOpen);
        Engine.Key("Escape");
        Engine.Step(0.2f);
        Assert.True(QuitPromptOpen);
    }
}
