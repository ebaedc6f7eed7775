/*
 * Plays the scripted tutorial battles and the menu guides end to end through clicks, drags and
 * frame steps, on the fresh per-test state that GameTest sets up. StartLoggedIn or StartLesson
 * sets the saved TutorialProgress and reaches the lesson's battle. The tests then use StepUntil to
 * wait for the guided tiles to open and swipe them. PlayToTheEndAndReturnToMenu plays cards and
 * matches until the result screen, confirms it and checks the win. Each test checks the
 * TutorialProgress the battle leaves, and some also follow the menu guide texts that come after.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The scripted tutorials: the first battle a new player is sent into, the battle lessons the arena-0 battle button
/// runs by TutorialProgress, and the main-menu guides (TutorialUIManager with the SO_Tutorial steps).
/// </summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// Left is the player's tower and Right the opposing one; Hand is the parent of the four card
    /// slots that CardOf and PlayACard read.
    /// </summary>
    private const string Left = "BattleScreen/TowerLeft";
    private const string Right = "BattleScreen/TowerRight";
    private const string Hand = Left + "/P_TowerController_Player(Clone)/Hand/";

    private C_Battle Battle
    {
        // This is looked up again on every read, and Find fails the test if the object is missing.
        get { return Find<C_Battle>("BattleScreen/Battle"); }
    }

    private C_Grid Grid
    {
        get { return Find<C_Grid>("BattleScreen/Grid"); }
    }

    private static S_Tile TileAt(C_Grid grid, int x, int y)
    {
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            // Tiles being cleared are skipped, so a tile on its way out is never returned; the
            // result is null when the cell has no other tile.
            if (tile.XInfo == x && tile.YInfo == y && !tile.ClearableComponent.IsClearing)
            {
                return tile;
            }
        }
        return null;
    }

    private void Swipe(int x, int y, int x2, int y2)
    {
        // Both cells must hold a tile that is not clearing; otherwise TileAt returns null and this
        // line throws NullReferenceException.
        Engine.Drag(TileAt(Grid, x, y).gameObject, TileAt(Grid, x2, y2).gameObject);
    }

    private static bool Line(ColorType?[,] c, int x, int y)
    {
        // The run counts (x,y) itself plus the equal cells on each side, first along the row and
        // then along the column. Example: a row of red, red, green, red with (2,y) and (3,y)
        // swapped reads red, red, red, green, so at x = 2 the left walk adds two and the run is 3.
        ColorType? color = c[x, y];
        int w = c.GetLength(0), h = c.GetLength(1);
        int run = 1;
        for (int i = x - 1; i >= 0 && c[i, y] == color; i--) run++;
        for (int i = x + 1; i < w && c[i, y] == color; i++) run++;
        if (run >= 3) return true;
        run = 1;
        for (int j = y - 1; j >= 0 && c[x, j] == color; j--) run++;
        for (int j = y + 1; j < h && c[x, j] == color; j++) run++;
        return run >= 3;
    }

    /// <summary>Swipes two neighbouring tiles whose swap makes a line of three, as a player would.</summary>
    private void MakeAMatch()
    {
        C_Grid grid = Grid;
        // A null entry marks a cell with no active, non-clearing NORMAL tile, and swaps involving
        // it are skipped. NORMAL tiles are read through S_Tile_Colored.
        ColorType?[,] c = new ColorType?[grid.xDim, grid.yDim];
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            if (tile.tileActive && tile.Type == GenericTileType.NORMAL && !tile.ClearableComponent.IsClearing)
            {
                c[tile.XInfo, tile.YInfo] = tile.GetComponent<S_Tile_Colored>().Color;
            }
        }
        for (int x = 0; x < grid.xDim; x++)
        {
            for (int y = 0; y < grid.yDim; y++)
            {
                // Only the neighbours at x+1 and at y+1 are tried, which covers every adjacent
                // pair once.
                foreach ((int dx, int dy) in new[] { (1, 0), (0, 1) })
                {
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= grid.xDim || y2 >= grid.yDim || c[x, y] == null || c[x2, y2] == null) continue;
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    bool line = Line(c, x, y) || Line(c, x2, y2);
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    if (line)
                    {
                        // The first working pair in scan order (x, then y) is swiped. When no pair
                        // works, the method swipes nothing.
                        Swipe(x, y, x2, y2);
                        return;
                    }
                }
            }
        }
    }

    private static S_BattleCard CardOf(HeroId heroId)
    {
        // Looks through slots 0 to 3 and returns null when the hero's card is in none of them.
        for (int slot = 0; slot < 4; slot++)
        {
            GameObject card = Engine.Find(Hand + "Slot_" + slot + "/P_Card(Clone)");
            if (card != null && card.GetComponent<S_BattleCard>().cardInfo.heroId == heroId)
            {
                return card.GetComponent<S_BattleCard>();
            }
        }
        return null;
    }

    private static GameObject Platform(string tower, int id)
    {
        return Engine.Find(tower + "/Platforms/Platform_" + id);
    }

    private static bool ResultShown()
    {
        GameObject button = Engine.Find("BattleScreen/CameraSpace/P_WinLose(Clone)/BtnConfirm");
        // This is true only while the result's confirm button exists and is active.
        return button != null && button.activeInHierarchy;
    }

    /// <summary>Presses the first card in hand and taps the first free platform, as a player would.</summary>
    private static void PlayACard()
    {
        C_Tower tower = Engine.Find(Left).GetComponent<C_Tower>();
        // The first active card is played on the first free platform among 0 to 4. If no platform
        // is free, nothing is clicked.
        for (int slot = 0; slot < 4; slot++)
        {
            GameObject card = Engine.Find(Hand + "Slot_" + slot + "/P_Card(Clone)");
            if (card == null || !card.activeInHierarchy) continue;
            for (int platform = 0; platform < 5; platform++)
            {
                if (tower.CheckPlatformAvailable(platform))
                {
                    Engine.Click(card);
                    Engine.Click(Platform(Left, platform));
                    return;
                }
            }
        }
    }

    /// <summary>Plays on (cards and matches) until the battle ends, which the player wins, then confirms and goes back to the menu.</summary>
    private void PlayToTheEndAndReturnToMenu()
    {
        // At most 200 rounds. Each round plays a card and a match when the hand exists, then waits
        // up to 1.5 seconds of game time for the result, which is roughly 300 seconds in all
        // before the assert fails.
        for (int i = 0; i < 200 && !ResultShown(); i++)
        {
            if (Engine.Find(Hand) != null)
            {
                PlayACard();
                MakeAMatch();
            }
            StepUntil(ResultShown, 1.5f);
        }
        Assert.True(ResultShown(), "the battle did not end");
        Engine.Click("BattleScreen/CameraSpace/P_WinLose(Clone)/BtnConfirm");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 30f), "the main menu did not follow");
        // The tutorialEnd tag on the last battle's record is what this treats as the player's win.
        Assert.True(C_GameManager.Instance.prevBattleRecord.ContainsTag("tutorialEnd"), "the player did not win");
        Engine.Step(1f);
    }

    [Fact]
    public void ANewPlayerIsSentIntoTheFirstBattleAndFinishesItByFollowingIt()
    {
        // StartLoggedIn writes progress "6" before applying the passed user data, so the "0" here
        // replaces it; the player starts with 0 trophies.
        string id = StartLoggedIn(0, new Dictionary<string, string> { { "PlayerTutorialProgress", "0" } });
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 10f), "no tutorial battle");
        Assert.True(StepUntil(() => Engine.Find("BattleScreen/P_Controller_Tutorial(Clone)/P_Tutorial_0(Clone)") != null, 10f));
        Assert.True(StepUntil(() => CardOf(HeroId.SQUARREL) != null, 10f), "the card was not drawn");
        Engine.Step(2f);
        // The locked platform 0 and the inactive (3,3) show that the board is not yet open to the
        // player.
        Assert.True(Engine.Find(Left + "/Platforms/Platform_0/Lock").activeSelf);
        Assert.False(TileAt(Grid, 3, 3).tileActive);

        // Press the card, then place the hero on the one open platform.
        Engine.Click(CardOf(HeroId.SQUARREL).gameObject);
        Engine.Click(Platform(Left, 2));
        Assert.True(StepUntil(() => Find<C_Tower>(Left).GetTowerUnitAtPlatform(2) != null, 3f), "the hero was not placed");

        // The cutscene freezes until tapped; then only the guided pair can be swiped.
        Engine.Step(1.5f);
        Engine.Click("BattleScreen/P_Controller_Tutorial(Clone)/P_Tutorial_0(Clone)/Canceller");
        Assert.True(StepUntil(() => TileAt(Grid, 7, 2).tileActive && TileAt(Grid, 8, 2).tileActive, 5f), "the guided pair never opened");
        // While the guided pair is open, other tiles such as (7,1) stay inactive.
        Assert.False(TileAt(Grid, 7, 1).tileActive);
        Swipe(7, 2, 8, 2);
        Engine.Step(1f);

        // The match starts the real battle: the clock runs and the whole board opens.
        Assert.True(StepUntil(() => Battle.timeStarted, 10f), "the clock did not start");
        // A timeScale of 1 shows that the cutscene's freeze has ended.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(StepUntil(() => TileAt(Grid, 3, 3) != null && TileAt(Grid, 3, 3).tileActive, 3f));

        // The hero's special: the prompt locks the board until the player taps the hero.
        S_Unit hero = Find<C_Tower>(Left).GetTowerUnitAtPlatform(2);
        // Up to 30 matches, each followed by up to 1.5 seconds of waiting, to fill the hero's
        // special.
        for (int i = 0; i < 30 && !hero.SpecialReady; i++)
        {
            MakeAMatch();
            StepUntil(() => hero.SpecialReady, 1.5f);
        }
        Assert.True(hero.SpecialReady, "the special never filled");
        Engine.Step(0.5f);
        // Clicking the hero's platform is the tap that uses the special; SpecialReady turning
        // false confirms it.
        Engine.Click(Platform(Left, 2));
        Assert.True(StepUntil(() => !hero.SpecialReady, 3f), "the special was not used");

        PlayToTheEndAndReturnToMenu();
        Assert.Equal(2, C_PlayerManager.Instance.playerData.TutorialProgress);
        Assert.Equal("2", PlayFab.PlayFabStandIn.GetUserData(id, "PlayerTutorialProgress"));

        // Back on the menu, the first guide runs step by step with the tabs now open: unlock the chest won, look at
        // the deck, go back to the arena and tap Battle, which shows the last step (the gems) and ends the guide.
        TutorialUIManager guide = Framework.Base.Managers.Locator.TutorialUIManager;
        Assert.True(StepUntil(() => guide.IsTutorialRunning, 5f), "the menu guide did not start");
        Assert.True(Find<Toggle>(Tabs + "DeckButton").interactable);
        Assert.Equal("You won a chest! Tap it and unlock it.", GuideText);
        Engine.Click(Pvp + "ChestSlots/ChestSlot1");
        Engine.Click("RootUI/ChestPanel/Panel/UnlockButton");
        Assert.Equal("Your heroes are in your deck.", GuideText);
        Engine.Click(Tabs + "DeckButton");
        Assert.Equal("Back to the arena.", GuideText);
        Engine.Click(Tabs + "PVPButton");
        Assert.Equal("Tap Battle for your next lesson!", GuideText);
        int gems = C_PlayerManager.Instance.playerData.PlayerGems;
        Engine.Click(Pvp + "BattleButton");
        Assert.False(guide.IsTutorialRunning);
        // Tapping Battle on the guide's last step adds 18 gems, ends the guide and removes the
        // grey panel.
        Assert.Equal(gems + 18, (int)C_PlayerManager.Instance.playerData.PlayerGems);
        Assert.Null(Engine.Find("RootUI/GreyPanel"));
    }

    private const string Tabs = "RootUI/BottomMainMenuPanel/ToggleGroup/";

    private static string GuideText
    {
        get { return Engine.Find("RootUI/TutorialPanel/DescriptionBox/Text").GetComponent<Text>().text; }
    }

    private const string Pvp = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/PVPPanel/";

    /// <summary>
    /// Logs in at this TutorialProgress and taps the arena-0 battle button; a lesson the progress never reaches is run
    /// by giving the board that the button loads that lesson's tutorial id.
    /// </summary>
    private string StartLesson(int progress, string prefab, string tutorialId = null, Dictionary<string, string> userData = null)
    {
        // The caller may pass null, and any PlayerTutorialProgress entry it gives is overwritten
        // by progress.
        userData = userData ?? new Dictionary<string, string>();
        userData["PlayerTutorialProgress"] = progress.ToString();
        string id = StartLoggedIn(0, userData);
        Engine.Click(Pvp + "BattleButton");
        if (tutorialId != null)
        {
            // This runs after the click, which is what sets C_GameManager's battle board, and it
            // relies on the first tag holding the tutorial id. Example: LessonSix passes progress
            // 3 with id "6" and gets P_Tutorial_2 rather than P_Tutorial_5.
            C_GameManager.Instance.battleBoard.tags[0].tagValue = tutorialId;
        }
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 10f), "no tutorial battle");
        Assert.True(StepUntil(() => Engine.Find("BattleScreen/P_Controller_Tutorial(Clone)/" + prefab + "(Clone)") != null, 10f), "no " + prefab);
        return id;
    }

    private bool Swipeable(int x, int y)
    {
        S_Tile tile = TileAt(Grid, x, y);
        // A missing or inactive tile means the cell cannot be swiped yet.
        return tile != null && tile.tileActive;
    }

    /// <summary>Only the guided pair can be swiped; swiping it clears the pair's marked tile.</summary>
    private void GuidedMatch(int x, int y, int x2, int y2)
    {
        // Waits up to 10 seconds for both tiles to open, then checks that (0,0) stays shut, so the
        // rest of the board is locked during the guide.
        Assert.True(StepUntil(() => Swipeable(x, y) && Swipeable(x2, y2), 10f), "the guided pair never opened");
        Assert.False(Swipeable(0, 0));
        Engine.Step(0.2f);
        Swipe(x, y, x2, y2);
    }

    private void AssertBattleStartsAndIsPlayedOut(int progressAfter)
    {
        // (0,0) opening and platform 0's lock being off show the guided part is over; then the
        // battle is played to a win and the new progress checked.
        Assert.True(StepUntil(() => Battle.timeStarted, 10f), "the clock did not start");
        Assert.True(StepUntil(() => Swipeable(0, 0), 3f), "the board did not open");
        Assert.False(Engine.Find(Left + "/Platforms/Platform_0/Lock").activeSelf);
        PlayToTheEndAndReturnToMenu();
        Assert.Equal(progressAfter, C_PlayerManager.Instance.playerData.TutorialProgress);
    }

    [Fact]
    public void LessonTwoTeachesTheJollyBombOnTheAiHero()
    {
        StartLesson(2, "P_Tutorial_6");
        const string Lesson = "BattleScreen/P_Controller_Tutorial(Clone)/P_Tutorial_6(Clone)";
        const string Selection = Left + "/P_TowerController_Player(Clone)/P_ConsumableSelection(Clone)";
        // The lesson's animator being disabled is the sign that the cutscene is waiting for the
        // tap on Canceller.
        Assert.True(StepUntil(() => !Find<Animator>(Lesson).enabled, 10f), "the cutscene did not stop for a tap");
        Engine.Click(Lesson + "/Canceller");
        Assert.True(StepUntil(() => Engine.Find(Selection) != null && Engine.Find(Selection).activeInHierarchy, 10f), "no selection");
        // ConsSelection on the lesson overlay is clicked first, then Ready on the selection panel
        // after a one-second step.
        Engine.Click(Lesson + "/ConsSelection");
        Engine.Step(1f);
        Engine.Click(Selection + "/Btn_Ready");

        // The bomb lands in the slot and the AI's one-health horsie waits on platform 2 for it.
        Transform slot = Engine.Find(Left + "/P_TowerController_Player(Clone)/Consumable/Card").transform;
        Assert.True(StepUntil(() => slot.childCount > 0 && Find<C_Tower>(Right).GetTowerUnitAtPlatform(2) != null, 10f), "no bomb or no target");
        S_ConsumableCard bomb = slot.GetChild(0).GetComponent<S_ConsumableCard>();
        // IsType checks the exact type, so a subclass of the Jolly Bomb card would fail here.
        Assert.IsType<S_ConCard_JollyBomb>(bomb);
        Engine.Step(1f);
        // Dropping the bomb on the opponent's platform 2 is the lesson's step, after which the
        // battle starts.
        Engine.Drag(bomb.gameObject, Platform(Right, 2));
        AssertBattleStartsAndIsPlayedOut(3);
    }

    [Fact]
    public void LessonFourGuidesAMatchThenTheLightningCrystal()
    {
        // The player has the cards to upgrade a hero, as from the chests of the lessons before.
        PD_AllHeroCollections heroes = new PD_AllHeroCollections();
        heroes.allHeroCollections.Add(new PD_HeroData(HeroId.SQUARREL, 1, 5));
        // The collection is serialised with JsonUtility and saved as PlayerAllHeroCards before the
        // game starts, so the player owns it on login.
        StartLesson(4, "P_Tutorial_4", null, new Dictionary<string, string> { { "PlayerAllHeroCards", JsonUtility.ToJson(heroes) } });
        GuidedMatch(5, 2, 6, 2);
        // After the first match, (6,3) opens with the crystal while (5,2) from the first pair
        // locks again.
        Assert.True(StepUntil(() => Swipeable(6, 3) && !Swipeable(5, 2), 10f), "the crystal was not offered");
        Assert.Equal(GenericTileType.LIGHTNING_CRYSTAL, TileAt(Grid, 6, 3).Type);
        Swipe(6, 3, 6, 4);

        // A crystal swiped later in the battle does not start it again: the clock keeps its pace.
        Assert.True(StepUntil(() => Battle.timeStarted && Swipeable(0, 0) && Swipeable(1, 0), 10f));
        // A crystal is placed on (0,0) by hand once the clock runs, to test a crystal swiped after
        // the start.
        TileAt(Grid, 0, 0).SetType(GenericTileType.LIGHTNING_CRYSTAL);
        Swipe(0, 0, 1, 0);
        Engine.Step(2f);
        float timeLeft = Battle.gameTime;
        Engine.Step(2f);
        // gameTime must fall by about the 2 seconds stepped. A restart would raise it and a
        // changed pace would move it out of range; the 1.5 to 2.5 range allows for frame lengths.
        Assert.InRange(timeLeft - Battle.gameTime, 1.5f, 2.5f);
        AssertBattleStartsAndIsPlayedOut(5);

        // The win brings the second menu guide: open the deck, upgrade a hero, close it, go back to the arena.
        TutorialUIManager guide = Framework.Base.Managers.Locator.TutorialUIManager;
        Assert.True(StepUntil(() => guide.IsTutorialRunning, 5f), "the second menu guide did not start");
        Assert.True(Find<Toggle>(Tabs + "ShopButton").interactable);
        Assert.Equal("New arenas are open! First, make your heroes stronger.", GuideText);
        Engine.Click(Tabs + "DeckButton");
        Assert.Equal("Tap a hero and upgrade it.", GuideText);
        // Picks the third card, child index 2, of the current deck.
        GameObject card = Engine.Find(Deck + "CurrentDeck/Content").transform.GetChild(2).gameObject;
        Engine.Click(card);
        Engine.Click(card.transform.Find("InfoButton").gameObject);
        Engine.Step(0.5f);
        Engine.Click("RootUI/HeroDetailPanel/Panel/UpgradeButton");
        Assert.Equal("Well done! Close the hero card.", GuideText);
        Engine.Click("RootUI/HeroDetailPanel/Panel/XButton");
        Assert.Equal("Back to the arena.", GuideText);
        Engine.Click(Tabs + "PVPButton");
        Assert.False(guide.IsTutorialRunning);
        Assert.Null(Engine.Find("RootUI/GreyPanel"));
    }

    private const string Deck = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/DeckPanel/";

    [Fact]
    public void LessonThreeShowsTheCutsceneThenTwoGuidedMatches()
    {
        StartLesson(3, "P_Tutorial_5");
        Animator lesson = Find<Animator>("BattleScreen/P_Controller_Tutorial(Clone)/P_Tutorial_5(Clone)");
        Assert.True(StepUntil(() => !lesson.enabled, 10f), "the cutscene did not stop for a tap");
        Engine.Click("BattleScreen/P_Controller_Tutorial(Clone)/P_Tutorial_5(Clone)/Canceller");
        GuidedMatch(5, 3, 5, 4);
        Engine.Step(0.5f);
        // The same pair is guided twice, with a half-second step in between to let the first match
        // settle.
        GuidedMatch(5, 3, 5, 4);
        AssertBattleStartsAndIsPlayedOut(4);
    }

    [Fact]
    public void LessonSixIsFinishedByItsTwoGuidedMatches()
    {
        // Progress 3 with id "6" runs P_Tutorial_2 and ends at progress 7.
        StartLesson(3, "P_Tutorial_2", "6");
        GuidedMatch(5, 3, 5, 4);
        Engine.Step(0.5f);
        GuidedMatch(5, 3, 5, 4);
        AssertBattleStartsAndIsPlayedOut(7);
    }

    [Fact]
    public void LessonFiveIsFinishedByItsTwoGuidedMatches()
    {
        // Progress 4 with id "5" runs P_Tutorial_3 and ends at progress 6.
        StartLesson(4, "P_Tutorial_3", "5");
        GuidedMatch(5, 2, 6, 2);
        GuidedMatch(6, 4, 6, 5);
        AssertBattleStartsAndIsPlayedOut(6);
    }
}
