using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A battle against the AI in scene 10_BattleScreen: from the main menu's battle button (nobody online, so the
/// matchmaking times out into the AI battle), or, for the tests that need a given deck, set up as
/// PVPPanel/MatchmakingManager do: the game manager's battle board from C_GameManager.GenerateBattleBoard with
/// the AI profile.
/// </summary>
public class BattleTests : GameTest
{
    /// <summary>
    /// The left tower is the player's, as Control casts its tower control to the player type; the
    /// right tower is the AI's.
    /// </summary>
    private const string Left = "BattleScreen/TowerLeft";
    private const string Right = "BattleScreen/TowerRight";
    /// <summary>
    /// Ends in a slash so a panel path can be appended directly.
    /// </summary>
    private const string Pages = "RootUI/MainMenuHorizontalScrollSnap/Horizontal Scroll Snap/Content/";
    /// <summary>
    /// Prefix of the win/lose popup's instantiated clone; children such as BtnConfirm and
    /// Rewards/... are appended to it.
    /// </summary>
    private const string Result = "BattleScreen/CameraSpace/P_WinLose(Clone)/";

    /// <summary>
    /// Console output of the whole test; Engine.LogException prints through Console.WriteLine, so
    /// exceptions caught inside a frame end up here.
    /// </summary>
    private System.IO.StringWriter _log;
    private C_Battle _battle;
    private C_Tower _left;
    private C_Tower _right;

    /// <summary>Game-wide objects the launcher normally creates, then the battle board and the scene.</summary>
    private void StartAiBattle(params HeroId[] deck)
    {
        _log = new System.IO.StringWriter();
        // Redirected before any object is created, so exceptions from the very first frame are
        // captured too.
        System.Console.SetOut(_log);
        Framework.Base.Managers.Locator.Provide(new Game.AudioManager());
        // The battle board below is set on C_GameManager.Instance, so the game manager prefab is
        // instantiated before it.
        Object.Instantiate(Resources.Load<GameObject>("Global/P_GameManager"));
        new GameObject("PlayFabManager").AddComponent<C_PlayFabManager>().testMode = true;
        new GameObject("ServerTimeGetter").AddComponent<ServerTimeGetter>();
        C_PlayerManager playerManager = new GameObject("PlayerManager").AddComponent<C_PlayerManager>();
        playerManager.InitPlayer();
        new GameObject("LocalizationManager").AddComponent<C_LocalizationManager>();
        // The matchmaking object is made inactive before its component is added and kept across
        // scene loads; its static instance is set directly.
        GameObject matchmaking = new GameObject("MatchmakingManager");
        matchmaking.SetActive(false);
        Object.DontDestroyOnLoad(matchmaking);
        MatchmakingManager.instance = matchmaking.AddComponent<MatchmakingManager>();

        List<CardInfo> cards = new List<CardInfo>();
        // Each deck entry becomes a level 1 card; a repeated hero gives repeated cards.
        foreach (HeroId heroId in deck)
        {
            cards.Add(new CardInfo { heroId = heroId, level = 1 });
        }
        SO_AISettings ai = D_AllStaticDatas.GetRandomAiProfile(0);
        // The AI side takes its deck, level and the first name of its name pool from the chosen
        // profile; the player side wins 30 trophies, 1 coin and a common chest, or loses 20
        // trophies.
        C_GameManager.Instance.battleBoard = C_GameManager.Instance.GenerateBattleBoard(AreaId.DIMENSION_1,
            new DeckInfo { cards = cards.ToArray() }, new List<ConsumablesInfo>(), 1, 0, "Player",
            ai.aiDeck, null, (int)ai.aiLevel, 0, ai.aiNamePool[0],
            new BattleReward { coinGain = 1, trophyGain = 30, chestRarity = ChestRarity.COMMON }, new BattlePenalty { trophyLoss = 20 }, ai);
        SceneManager.LoadScene("10_BattleScreen");
        // Engine.Frame processes a pending scene load at its start, so after this single frame the
        // battle scene's objects exist and can be found.
        Engine.Frame();
        _battle = Find<C_Battle>("BattleScreen/Battle");
        _left = Find<C_Tower>(Left);
        _right = Find<C_Tower>(Right);
    }

    /// <summary>Logged in past the tutorials, taps a battle button of the main menu and waits for the battle scene.</summary>
    private void StartFromMenu(string battleButton)
    {
        _log = new System.IO.StringWriter();
        System.Console.SetOut(_log);
        StartLoggedIn();
        Engine.Click(battleButton);
        // Waits at most 30 s of game time for the scene switch and fails with a message otherwise.
        Assert.True(StepUntil(() => ActiveScene == "10_BattleScreen", 30f), "the battle did not load");
        // Gives the newly active scene one more frame before its objects are looked up.
        Engine.Frame();
        _battle = Find<C_Battle>("BattleScreen/Battle");
        _left = Find<C_Tower>(Left);
        _right = Find<C_Tower>(Right);
    }

    /// <summary>Puts an attacker on the left and lets its shots break the AI's nearly empty main core.</summary>
    private void WinByBreakingTheAiCore()
    {
        // Battery id 2 is the main core; setting it to 1 % means a few hits are enough to destroy
        // it.
        S_BattleBattery core = _right.GetTowerBattery(2);
        core.SetNormalizedBatteryValue(0.01);
        Place(_left, HeroId.PENGUINATOR, 0);
        Engine.Step(0.5f);
        // Hands 3 bullets to the attacker heroes of the left tower, which is only the Penguinator
        // placed above.
        _left.DistributeBullets(HeroType.HERO_TYPE_ATTACKER, 3, false);
        Assert.True(StepUntil(() => core.BatteryStateDestroyed, 3f));
        // The core breaking and the result screen are separate waits; the popup may appear some
        // seconds after the core is destroyed.
        Assert.True(StepUntil(() => ResultShown(), 15f));
    }

    private C_TowerControl_Player Control
    {
        // Throws an invalid cast if the left tower is not controlled by the player.
        get { return (C_TowerControl_Player)_left.towerControl; }
    }

    private bool BattleRunning()
    {
        return _battle.timeStarted;
    }

    /// <summary>
    /// The player's hand has slots Slot_0 to Slot_3, each holding at most one card clone.
    /// </summary>
    private const string Hand = Left + "/P_TowerController_Player(Clone)/Hand/";

    private S_BattleCard CardInSlot(int slot)
    {
        GameObject card = Engine.Find(Hand + "Slot_" + slot + "/P_Card(Clone)");
        // Null for an empty slot, for example right after a card was played and before the refill.
        return card == null ? null : card.GetComponent<S_BattleCard>();
    }

    private S_BattleCard CardOf(HeroId heroId)
    {
        // Returns the first of the four slots holding that hero, or null when none does.
        for (int slot = 0; slot < 4; slot++)
        {
            S_BattleCard card = CardInSlot(slot);
            if (card != null && card.cardInfo.heroId == heroId)
            {
                return card;
            }
        }
        return null;
    }

    private GameObject Platform(string tower, int id)
    {
        return Engine.Find(tower + "/Platforms/Platform_" + id);
    }

    private static bool ResultShown()
    {
        // Engine.Find falls back to an inactive match, so the button's own activeInHierarchy check
        // is needed.
        GameObject button = Engine.Find("BattleScreen/CameraSpace/P_WinLose(Clone)/BtnConfirm");
        return button != null && button.activeInHierarchy;
    }

    private static GameObject ReadyButton()
    {
        S_ConsumableSelection selection = Object.FindObjectOfType<S_ConsumableSelection>();
        // Null unless the consumable selection exists and its ready button is showing.
        return selection != null && selection.readyButton.gameObject.activeInHierarchy ? selection.readyButton.gameObject : null;
    }

    /// <summary>Runs through the intro; the pre-battle consumable selection, when shown, is closed with its ready button.</summary>
    private void RunUntilBattle()
    {
        // Either the battle starts on its own or the consumable selection appears first; both are
        // waited for together.
        Assert.True(StepUntil(() => BattleRunning() || ReadyButton() != null, 15f));
        if (!BattleRunning())
        {
            Engine.Click(ReadyButton());
        }
        Assert.True(StepUntil(BattleRunning, 15f));
    }

    /// <summary>Places a hero straight through the tower, as the AI and the tutorials do.</summary>
    private S_Unit Place(C_Tower tower, HeroId heroId, int platformId)
    {
        HeroCard card = G_FormulaOne.GenerateHeroCard(1, D_AllStaticDatas.GetHeroCardInfo(heroId));
        // Goes straight to the tower, so no card in the hand is tapped or used up.
        S_Unit unit = tower.PlaceHero(card, platformId, false, false, null, false);
        return unit;
    }

    private S_Tile TileAt(C_Grid grid, int x, int y)
    {
        // Linear scan over all tiles of the grid; null when no tile has those coordinates.
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            if (tile.XInfo == x && tile.YInfo == y)
            {
                return tile;
            }
        }
        return null;
    }

    private static bool Line(ColorType?[,] c, int x, int y)
    {
        // Counts the run of the cell's colour in its row and then in its column, the cell itself
        // included. Example: a row R R R B with x = 2 counts 1, then 2 and 3 going left, stops at
        // B going right, so the run is 3 and the result is true.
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

    /// <summary>Finds two neighbouring tiles whose swap makes a line of three.</summary>
    private (S_Tile, S_Tile) FindSwap(C_Grid grid)
    {
        // Cells without a tile keep a null colour.
        ColorType?[,] c = new ColorType?[grid.xDim, grid.yDim];
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            // Each tile is expected to carry an S_Tile_Colored; one without it throws here.
            c[tile.XInfo, tile.YInfo] = tile.GetComponent<S_Tile_Colored>().Color;
        }
        for (int x = 0; x < grid.xDim; x++)
        {
            for (int y = 0; y < grid.yDim; y++)
            {
                // Only the right and upper neighbours are tried, so each adjacent pair is tested
                // once.
                foreach ((int dx, int dy) in new[] { (1, 0), (0, 1) })
                {
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= grid.xDim || y2 >= grid.yDim) continue;
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    // Only the two moved cells can be part of a new line, so only they are
                    // checked.
                    bool line = Line(c, x, y) || Line(c, x2, y2);
                    (c[x, y], c[x2, y2]) = (c[x2, y2], c[x, y]);
                    // The first working pair in x-major order is returned, mapped back to the tile
                    // objects.
                    if (line) return (TileAt(grid, x, y), TileAt(grid, x2, y2));
                }
            }
        }
        // Reached only when no single swap on the board makes a line of three.
        throw new System.InvalidOperationException("no move on the board");
    }

    [Fact]
    public void BattleStartsAfterTheIntroAndTheClockRuns()
    {
        StartFromMenu(Pages + "PVPPanel/BattleButton");
        // With nobody online, matchmaking times out into an AI opponent as the second player.
        Assert.Equal(ControlPanelType.AI, C_GameManager.Instance.battleBoard.players[1].controlType);
        Assert.True(StepUntil(() => Engine.Find("BattleScreen/Battle/P_Controller_BattleUI_ScreenSize(Clone)/P_PreBattle(Clone)") != null, 10f));
        Assert.False(_battle.timeStarted);
        RunUntilBattle();
        Engine.Step(2f);
        // The clock counts down, so two seconds of play leave 178 s, checked to whole seconds and
        // shown as 2:58.
        Assert.Equal(178f, _battle.gameTime, 0);
        Assert.Equal("2:58", Find<Text>("BattleScreen/Battle/P_Controller_BattleUI_ScreenSize(Clone)/GameTime").text);
        // Energy comes in over time: 50 at the start, +2 a second.
        Assert.InRange(Control.CurrentEnergyCount, 52, 56);
        // Half a minute in the background comes off the clock on resume.
        Engine.Background(30f);
        // The background time comes off the clock: 178 - 30 - 0.5 leaves 147.5 s, inside the
        // accepted 147 to 148.
        Engine.Step(0.5f);
        Assert.InRange(_battle.gameTime, 147f, 148f);
    }

    [Fact]
    public void TileMatchesGiveHeroesBulletsAndThePlayerEnergy()
    {
        StartAiBattle(HeroId.SQUARREL, HeroId.PENGUINATOR, HeroId.HAPPYHORSIE, HeroId.COMBATWOMBAT);
        RunUntilBattle();
        // One hero of each deck type on platforms 0 to 3, so whichever colour the match makes,
        // some hero can gain from it.
        S_Unit[] heroes = { Place(_left, HeroId.PENGUINATOR, 0), Place(_left, HeroId.HAPPYHORSIE, 1), Place(_left, HeroId.SQUARREL, 2),
            Place(_left, HeroId.COMBATWOMBAT, 3) };
        List<int> gains = new List<int>();
        int last = Control.CurrentEnergyCount;
        // Records each energy change as a difference from the previous value, so a match shows up
        // as one jump.
        Control.OnEnergyValueChanged += (sender, state) => { gains.Add((int)state.Value - last); last = state.Value; };
        Engine.Step(1.5f);
        (S_Tile a, S_Tile b) = FindSwap(Find<C_Grid>("BattleScreen/Grid"));
        // Dragging one tile onto its neighbour performs the swap found above.
        Engine.Drag(a.gameObject, b.gameObject);
        Engine.Step(3f);
        // The regular gain is +2 a second, so a jump of 3 or more comes from the match.
        Assert.Contains(gains, g => g >= 3);
        Assert.Contains(heroes, h => h.SpecialCount > 0);
    }

    [Fact]
    public void ACardTappedThenAPlatformTappedPlacesTheHeroForItsEnergy()
    {
        StartAiBattle(HeroId.SQUARREL, HeroId.PENGUINATOR, HeroId.HAPPYHORSIE, HeroId.PLATYPUSREX);
        RunUntilBattle();
        // Waits until the hand is full, that is slot 3 holds a card.
        Assert.True(StepUntil(() => CardInSlot(3) != null, 5f));
        Engine.Step(0.5f);
        S_BattleCard card = CardInSlot(0);
        HeroId heroId = card.cardInfo.heroId;
        int cost = card.cardInfo.energyCost;
        int energy = Control.CurrentEnergyCount;
        Engine.Click(card.gameObject);
        Engine.Click(Platform(Left, 1));
        S_Unit unit = _left.GetTowerUnitAtPlatform(1);
        Assert.NotNull(unit);
        Assert.Equal(heroId, unit.heroId);
        // Expects the tap-and-place to take exactly the card's cost, with no energy regained in
        // between.
        Assert.Equal(energy - cost, Control.CurrentEnergyCount);
        // The played card leaves its slot at once.
        Assert.Null(CardInSlot(0));
        // A new card is drawn into the free slot after the refill wait.
        Assert.True(StepUntil(() => CardInSlot(0) != null, 3f));
    }

    [Fact]
    public void TooLittleEnergyIsRefusedAndADraggedCardPlacesTheHero()
    {
        StartAiBattle(HeroId.SQUARREL, HeroId.PENGUINATOR, HeroId.HAPPYHORSIE, HeroId.PLATYPUSREX);
        RunUntilBattle();
        Assert.True(StepUntil(() => CardInSlot(3) != null, 5f));
        Engine.Step(0.5f);
        // 10 energy is taken to be below this card's cost; the placement must be refused.
        Control.SetEnergyValue(10);
        S_BattleCard card = CardInSlot(1);
        Engine.Click(card.gameObject);
        Engine.Click(Platform(Left, 2));
        Assert.Null(_left.GetTowerUnitAtPlatform(2));
        // A refused card stays active in the hand, so the same card can be dragged next.
        Assert.True(card.CardActive);

        Control.SetEnergyValue(100);
        Engine.Drag(card.gameObject, Platform(Left, 2));
        Assert.NotNull(_left.GetTowerUnitAtPlatform(2));
        // Only the dragged card's cost comes off the 100 set just before.
        Assert.Equal(100 - card.cardInfo.energyCost, Control.CurrentEnergyCount);
    }

    [Fact]
    public void DestroyingTheMainCoreEndsTheBattleWithRewardsSaved_AndContinueShowsTheChestInASlot()
    {
        StartFromMenu(Pages + "PVPPanel/BattleButton");
        RunUntilBattle();
        D_PlayerData data = C_PlayerManager.Instance.playerData;
        int trophies = data.PlayerTrophies;
        int chests = data.ChestOwned.allOwnedChest.Count;
        WinByBreakingTheAiCore();
        // A won battle shows gains with a leading plus sign.
        Assert.StartsWith("+", Find<Text>(Result + "Rewards/Trophy/Count").text);
        Assert.StartsWith("+", Find<Text>(Result + "Rewards/Gold/Count").text);
        Assert.True(Engine.Find(Result + "Rewards/Chest/Image").activeSelf);
        Assert.True(data.PlayerTrophies > trophies);
        Assert.Equal(chests + 1, data.ChestOwned.allOwnedChest.Count);
        // The finished-games counter goes from 0 to 1 for this logged-in player.
        Assert.Equal(1, (int)data.GameFinished);

        Engine.Click(Result + "BtnConfirm");
        Assert.True(StepUntil(() => ActiveScene == "01_MainMenuScene" && C_GameManager.Instance.IsDoneLoading, 15f));
        Engine.Step(2f);
        // The chest won goes into the first chest slot, which then offers to unlock it.
        Assert.Equal("Unlock", Find<Text>(Pages + "PVPPanel/ChestSlots/ChestSlot1/TimerText").text);
    }

    [Fact]
    public void AWonEventBattleAdvancesTheEventInsteadOfGivingAChest()
    {
        StartFromMenu(Pages + "EventPanel/BattleButton");
        // An event battle is recognised by the "event" tag on its board.
        Assert.True((bool)C_GameManager.Instance.battleBoard.ContainsTag("event"));
        RunUntilBattle();
        D_PlayerData data = C_PlayerManager.Instance.playerData;
        int progress = data.PlayerEventProgress.progress;
        int chests = data.ChestOwned.allOwnedChest.Count;
        WinByBreakingTheAiCore();
        Assert.Equal(progress + 1, data.PlayerEventProgress.progress);
        Assert.Contains("\"progress\":" + (progress + 1), PlayFab.PlayFabStandIn.GetUserData(PlayFab.PlayFabStandIn.LoggedInPlayFabId, "PlayerEventProgress"));
        // No chest is added for an event win.
        Assert.Equal(chests, data.ChestOwned.allOwnedChest.Count);
    }

    [Fact]
    public void TheClockRunningOutEndsTheBattle()
    {
        StartAiBattle(HeroId.SQUARREL);
        RunUntilBattle();
        // One second left, so the clock runs out within a few frames and the result screen
        // follows.
        _battle.gameTime = 1f;
        Assert.True(StepUntil(() => ResultShown(), 15f));
    }

    [Fact]
    public void TheAiPlacesHeroesGivesThemBulletsAndUsesTheirSpecials()
    {
        StartAiBattle(HeroId.SQUARREL);
        RunUntilBattle();
        bool specialUsed = false;
        // Hooks every hero the AI tower spawns; a special count falling to 0 means its special was
        // fired.
        _right.OnHeroSpawned += (sender, info) => info.unit.OnUnitGainSpecialAmmo += (unit, state) =>
        {
            if ((int)state.count == 0) specialUsed = true;
        };
        // The AI places a hero within 10 s and fires a special within 60 s.
        Assert.True(StepUntil(() => _right.unitList.Count > 0, 10f));
        Assert.True(StepUntil(() => specialUsed, 60f));
        Assert.DoesNotContain("Exception", _log.ToString());
    }

    [Fact]
    public void EveryHeroShootsAndFiresItsAttackAndSupportSpecial()
    {
        HeroId[] all = { HeroId.COMBATWOMBAT, HeroId.GUERRILIPHANT, HeroId.HAPPYHORSIE, HeroId.LAZYLARVAE, HeroId.PENGUINATOR, HeroId.PLATYPUSREX,
            HeroId.PONYTALE, HeroId.PSYCHICCAT, HeroId.SONICBELUGA, HeroId.SPACEMONKEY, HeroId.SQUARREL, HeroId.STRANGECREATURE };
        StartAiBattle(all);
        RunUntilBattle();
        ((C_TowerControl_AI)_right.towerControl).stopAi = true;
        // Two enemy heroes across platforms 0 and 1 give the left heroes and their specials
        // something to hit.
        Place(_right, HeroId.SQUARREL, 0);
        Place(_right, HeroId.SQUARREL, 1);
        S_BattleBattery core = _right.GetTowerBattery(2);
        foreach (HeroId heroId in all)
        {
            foreach (int platform in new[] { 0, 1 })
            {
                // Each of the twelve heroes is tried on platform 0 and then platform 1,
                // twenty-four rounds in all.
                S_Unit hero = Place(_left, heroId, platform);
                Engine.Step(1.5f);
                // Three bullets; a shot that lands is expected to raise the hero's special count.
                hero.AddBullet(new BulletInfo(3));
                Engine.Step(0.5f);
                Assert.True(hero.SpecialCount > 0, heroId + " did not shoot");
                hero.SetSpecialBullet(20);
                Assert.True(hero.SpecialReady, heroId + " special not ready");
                // Tapping the platform of a hero with a full special fires it, which empties the
                // count at once.
                Engine.Click(Platform(Left, platform));
                Assert.Equal(0, hero.SpecialCount);
                Engine.Step(2.5f);
                _left.RemoveHero(platform);
                hero.SetSpecialBullet(20); // a shot from the removed hero's animation this frame leaves the platform alone
                Engine.Step(0.1f);
            }
        }
        Assert.DoesNotContain("Exception", _log.ToString());
    }

    [Fact]
    public void OvertimeAndDoubleEnergyStartAtTheirThresholds()
    {
        StartAiBattle(HeroId.SQUARREL);
        RunUntilBattle();
        _battle.gameTime = 61f;
        Engine.Step(1.5f);
        // From 61 s, a 1.5 s step takes the clock to 59.5 s; both the tower and its control switch
        // to overtime.
        Assert.True(_left.overtime);
        Assert.True(Control.overtime);
        Assert.True(Engine.Find("BattleScreen/Battle/OvertimeIcons").activeSelf);
        // At 59.5 s double energy is not on yet; from 31 s the next step reaches 29.5 s, where it
        // must be.
        Assert.False(Control.doubleEnergy);
        _battle.gameTime = 31f;
        Engine.Step(1.5f);
        Assert.True(Control.doubleEnergy);
        Assert.True(_right.towerControl.doubleEnergy);
        Assert.True(Engine.Find("BattleScreen/Battle/DoubleEnergyIcon").activeSelf);
    }

    [Fact]
    public void TheComebackAtHalfCoreHealthMakesTheHandFree()
    {
        StartAiBattle(HeroId.SQUARREL, HeroId.PENGUINATOR, HeroId.HAPPYHORSIE, HeroId.PLATYPUSREX);
        RunUntilBattle();
        Assert.True(StepUntil(() => CardInSlot(3) != null, 5f));
        S_BattleBattery core = _left.GetTowerBattery(2);
        // 60 % damage leaves the core at 40 % of its maximum, below half.
        core.TakeDamage(core.GetBatteryMaxValue() * 0.6, false);
        for (int slot = 0; slot < 4; slot++)
        {
            // After the comeback every card in the full hand costs nothing.
            Assert.Equal(0, CardInSlot(slot).cardInfo.energyCost);
        }
        Control.SetEnergyValue(0);
        Engine.Click(CardInSlot(0).gameObject);
        Engine.Click(Platform(Left, 0));
        // Even with 0 energy a free card still places its hero.
        Assert.NotNull(_left.GetTowerUnitAtPlatform(0));
    }
    private static bool Stunned(S_Unit unit)
    {
        // Reads the stun state from the hero's Animator parameter.
        return unit.GetComponent<Animator>().GetBool("Stunned");
    }

    /// <summary>Places a hero, waits out its spawn shield, fills its special and taps its platform.</summary>
    private S_Unit UseSpecial(HeroId heroId, int platformId, float wait)
    {
        S_Unit hero = Place(_left, heroId, platformId);
        // Waits 1.2 s after placement before filling the special, then taps the platform and waits
        // the given time for its effect.
        Engine.Step(1.2f);
        hero.SetSpecialBullet(20);
        Engine.Click(Platform(Left, platformId));
        Engine.Step(wait);
        return hero;
    }

    private void StartQuietBattle(params HeroId[] deck)
    {
        // Stopping the AI right after the battle starts leaves only the heroes the test places on
        // the right.
        StartAiBattle(deck);
        RunUntilBattle();
        ((C_TowerControl_AI)_right.towerControl).stopAi = true;
    }

    [Fact]
    public void SupportSpecialsStunTheEnemyHeroesTheyHit()
    {
        StartQuietBattle(HeroId.SQUARREL, HeroId.PLATYPUSREX, HeroId.GUERRILIPHANT, HeroId.SONICBELUGA);
        // Enemies sit on platforms 1, 3 and 2, so enemies[0] is across the Platypus Rex and
        // enemies[1] across the Guerriliphant.
        S_Unit[] enemies = { Place(_right, HeroId.SQUARREL, 1), Place(_right, HeroId.SQUARREL, 3), Place(_right, HeroId.SQUARREL, 2) };
        Engine.Step(1.2f);
        double health = enemies[0].Health;
        // The Platypus Rex support's hit box, switched on by its animation, stuns the hero across for 2 s.
        UseSpecial(HeroId.PLATYPUSREX, 1, 0.6f);
        Assert.True(Stunned(enemies[0]));
        Assert.True(enemies[0].Health < health);
        Assert.False(Stunned(enemies[1]));
        // After the 2 s stun the first enemy must be free again.
        Engine.Step(2f);
        Assert.False(Stunned(enemies[0]));
        // The Guerriliphant support's projectile stuns what it passes.
        UseSpecial(HeroId.GUERRILIPHANT, 3, 1.5f);
        Assert.True(Stunned(enemies[1]));
        // The Sonic Beluga attack special's blast sweeps the lane and stuns every enemy hero.
        Assert.True(StepUntil(() => !Stunned(enemies[0]) && !Stunned(enemies[1]), 5f));
        S_BattleBattery core = _right.GetTowerBattery(2);
        double coreValue = core.GetBatteryValue();
        UseSpecial(HeroId.SONICBELUGA, 0, 1.5f);
        Assert.True(Stunned(enemies[0]) && Stunned(enemies[1]));
        // Hitting the hero on platform 2 does not spare the main core (battery id 2).
        Assert.True(core.GetBatteryValue() < coreValue);
        Assert.DoesNotContain("Exception", _log.ToString());
    }

    [Fact]
    public void WallsAndShieldsStopTheEnemyNormalShots()
    {
        StartQuietBattle(HeroId.PENGUINATOR, HeroId.COMBATWOMBAT, HeroId.SONICBELUGA, HeroId.SPACEMONKEY);
        S_Unit shooter = Place(_right, HeroId.PENGUINATOR, 2);
        S_BattleBattery core = _left.GetTowerBattery(2);
        Engine.Step(1.2f);
        double health = core.GetBatteryValue();
        // One bullet first proves the shooter's normal shot reaches the left core without any
        // wall.
        shooter.AddBullet(new BulletInfo(1));
        Engine.Step(2f);
        Assert.True(core.GetBatteryValue() < health, "the shot did not reach the core");
        foreach (HeroId heroId in new[] { HeroId.COMBATWOMBAT, HeroId.SONICBELUGA, HeroId.SPACEMONKEY })
        {
            UseSpecial(heroId, 1, 1.5f);
            health = core.GetBatteryValue();
            shooter.AddBullet(new BulletInfo(1));
            shooter.AddBullet(new BulletInfo(1));
            Engine.Step(2f);
            // With the support's wall or shield up, neither of the two shots may change the core
            // value.
            Assert.True(core.GetBatteryValue() == health, heroId + " let a shot through");
            S_UnitBullet wall = (S_UnitBullet)Object.FindObjectOfType<S_H_CombatWombat_Support>() ?? (S_UnitBullet)Object.FindObjectOfType<S_H_SonicBeluga_Support>()
                ?? Object.FindObjectOfType<S_H_SpaceMonkey_Support>();
            Assert.NotNull(wall);
            // The support object is destroyed and its hero removed, so the next hero on platform 1
            // starts with no wall left over.
            Object.Destroy(wall.gameObject);
            _left.RemoveHero(1);
            Engine.Step(0.1f);
        }
    }

    [Fact]
    public void HealsRestoreOwnHeroesAndDamageModifiersChangeTheDamageTaken()
    {
        StartQuietBattle(HeroId.SQUARREL, HeroId.HAPPYHORSIE, HeroId.PONYTALE, HeroId.PSYCHICCAT, HeroId.STRANGECREATURE, HeroId.GUERRILIPHANT);
        S_Unit ally = Place(_left, HeroId.SQUARREL, 0);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 3);
        Engine.Step(1.2f);
        // Half of the ally's health is taken first, so a heal has room to show.
        ally.TakeDamage(ally.MaxHealth / 2, false);
        double health = ally.Health;
        UseSpecial(HeroId.HAPPYHORSIE, 1, 1.5f);
        Assert.True(ally.Health > health, "the Happy Horsie support did not heal");
        // Frees platform 1 for the later Psychic Cat special.
        _left.RemoveHero(1);
        ally.TakeDamage(ally.MaxHealth / 2, false);
        health = ally.Health;
        S_Unit pony = UseSpecial(HeroId.PONYTALE, 3, 1.5f);
        Assert.True(ally.Health > health, "the PonyTale support did not heal");
        // The PonyTale heal costs the PonyTale its own health.
        Assert.True(pony.Health < pony.MaxHealth, "the PonyTale support did not cost its own health");

        // Psychic Cat's field: own heroes take 30 % less; Strange Creature's shot: the enemy takes 30 % more;
        // Guerriliphant's attack special: it tanks half of the damage.
        UseSpecial(HeroId.PSYCHICCAT, 1, 1.5f);
        Assert.Equal(0.3, (double)ally.statsModContainer.DamageTakenModValue, 3);
        health = ally.Health;
        ally.TakeDamage(100, false);
        // With a 0.3 modifier, 100 damage becomes 100 × (1 - 0.3) = 70.
        Assert.Equal(health - 70, ally.Health, 3);
        UseSpecial(HeroId.STRANGECREATURE, 3, 1.5f);
        // A negative modifier means the enemy takes more: -0.3 is 30 % extra.
        Assert.Equal(-0.3, (double)enemy.statsModContainer.DamageTakenModValue, 3);
        S_Unit tank = UseSpecial(HeroId.GUERRILIPHANT, 2, 0.5f);
        // It stands in the Psychic Cat's field as well: the modifiers add up.
        Assert.Equal(0.3 + 0.5, (double)tank.statsModContainer.DamageTakenModValue, 3);
        // The modifiers run out after their time.
        Engine.Step(5f);
        // After five more seconds no modifier remains on either hero.
        Assert.Equal(0, (int)ally.statsModContainer.ModCount);
        Assert.Equal(0, (int)enemy.statsModContainer.ModCount);
    }
}
