/*
 * Drives the battle scene through whole consumable flows. Each test builds the player, game and
 * matchmaking managers, writes chosen consumable counts into the player's list, builds a battle
 * board against a random AI profile and loads the battle scene. It then clicks through the
 * pre-battle selection and drags the resulting card onto platforms or tiles. The helpers read
 * state back by scene path (card slot, platforms, selection frames) or through tower and unit
 * accessors, so they only work after StartAiBattle has loaded the scene. The assertions check
 * health, stun flags, spawned effect objects and their later removal while simulated time is
 * stepped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The pre-battle consumable pick and the twelve consumable cards in an AI battle (scene 10_BattleScreen), started
/// as BattleTests start one, with the player's own consumables on the board.
/// </summary>
public class ConsumableTests : GameTest
{
    private const string Left = "BattleScreen/TowerLeft";
    private const string Right = "BattleScreen/TowerRight";
    /// <summary>
    /// The player's tower controller is spawned under the left tower, so in these tests the left
    /// side is always the player's and the right side the AI's.
    /// </summary>
    private const string ControlPath = Left + "/P_TowerController_Player(Clone)";
    private const string Selection = ControlPath + "/P_ConsumableSelection(Clone)";

    /// <summary>
    /// These fields are set only by StartAiBattle and stay null until it has run.
    /// </summary>
    private C_Battle _battle;
    private C_Tower _left;
    private C_Tower _right;
    private C_PlayerManager _playerManager;

    /// <summary>As BattleTests start an AI battle, with the player's own consumables on the board (PVPPanel passes that list).</summary>
    private void StartAiBattle(params (ConsumableType type, int amount)[] owned)
    {
        Framework.Base.Managers.Locator.Provide(new Game.AudioManager());
        Object.Instantiate(Resources.Load<GameObject>("Global/P_GameManager"));
        new GameObject("PlayFabManager").AddComponent<C_PlayFabManager>().testMode = true;
        new GameObject("ServerTimeGetter").AddComponent<ServerTimeGetter>();
        _playerManager = new GameObject("PlayerManager").AddComponent<C_PlayerManager>();
        _playerManager.InitPlayer();
        new GameObject("LocalizationManager").AddComponent<C_LocalizationManager>();
        GameObject matchmaking = new GameObject("MatchmakingManager");
        // The object is deactivated before its component is added, so Unity does not run the
        // component's Awake or OnEnable yet. The instance is assigned by hand, and
        // DontDestroyOnLoad keeps the object through the scene load below.
        matchmaking.SetActive(false);
        Object.DontDestroyOnLoad(matchmaking);
        MatchmakingManager.instance = matchmaking.AddComponent<MatchmakingManager>();

        // The amounts are written into this list before it is handed to GenerateBattleBoard. Owned
        // reads the same list later. If a type is missing from the list, Find returns null and the
        // assignment throws.
        List<ConsumablesInfo> consumables = _playerManager.playerData.PlayerConsumables.consumablesList;
        // With no arguments nothing is changed, and the player keeps the amounts InitPlayer gave;
        // the empty-battle test expects none of the twelve types to be owned then.
        foreach ((ConsumableType type, int amount) in owned)
        {
            consumables.Find(c => c.consumableType == type).consumableAmount = amount;
        }
        List<CardInfo> cards = new List<CardInfo>();
        // Fixed player deck: four heroes, each at level 1.
        foreach (HeroId heroId in new[] { HeroId.SQUARREL, HeroId.PLATYPUSREX, HeroId.HAPPYHORSIE, HeroId.COMBATWOMBAT })
        {
            cards.Add(new CardInfo { heroId = heroId, level = 1 });
        }
        // The random AI profile supplies the opponent's deck, level, name (first entry of its
        // pool) and settings.
        SO_AISettings ai = D_AllStaticDatas.GetRandomAiProfile(0);
        // The board is stored on the game manager before the scene is loaded.
        C_GameManager.Instance.battleBoard = C_GameManager.Instance.GenerateBattleBoard(AreaId.DIMENSION_1,
            new DeckInfo { cards = cards.ToArray() }, consumables, 1, 0, "Player",
            ai.aiDeck, null, (int)ai.aiLevel, 0, ai.aiNamePool[0],
            new BattleReward { coinGain = 1, trophyGain = 30, chestRarity = ChestRarity.COMMON }, new BattlePenalty { trophyLoss = 20 }, ai);
        SceneManager.LoadScene("10_BattleScreen");
        // One frame lets the loaded scene's objects exist so the Find calls below resolve.
        Engine.Frame();
        _battle = Find<C_Battle>("BattleScreen/Battle");
        _left = Find<C_Tower>(Left);
        _right = Find<C_Tower>(Right);
    }

    private int Owned(ConsumableType type)
    {
        // Throws if the type is not in the list, since Find then returns null.
        return _playerManager.playerData.PlayerConsumables.consumablesList.Find(c => c.consumableType == type).consumableAmount;
    }

    private S_ConsumableCard Card
    {
        // Returns null while the slot is empty, which is before the picked card arrives or when
        // nothing was picked.
        get
        {
            Transform slot = Engine.Find(ControlPath + "/Consumable/Card").transform;
            return slot.childCount == 0 ? null : slot.GetChild(0).GetComponent<S_ConsumableCard>();
        }
    }

    private static bool Ready(S_ConsumableCard card)
    {
        // The card's animator flag doubles as "can be played": it goes false after a use and stays
        // false through the cooldown.
        return card.anim.GetBool("EnergyEnough");
    }

    private GameObject Platform(string tower, int id)
    {
        return Engine.Find(tower + "/Platforms/Platform_" + id);
    }

    private S_Unit UnitOn(C_Tower tower, int id)
    {
        // Null when no unit stands on the platform with that id.
        return tower.GetTowerPlatform(id).Unit;
    }

    /// <summary>Places a hero straight through the tower, as the AI does, and waits out its spawn shield.</summary>
    private S_Unit Place(C_Tower tower, HeroId heroId, int platformId)
    {
        // The level-1 card goes straight onto the platform, skipping the hand and energy. Callers
        // then step about 1.2 seconds themselves before a damaging effect lands.
        HeroCard card = G_FormulaOne.GenerateHeroCard(1, D_AllStaticDatas.GetHeroCardInfo(heroId));
        return tower.PlaceHero(card, platformId, false, false, null, false);
    }

    private void WaitSelection()
    {
        // Waits up to 15 seconds for the first frame to exist and the panel to be active.
        Assert.True(StepUntil(() => Engine.Find(Selection + "/Frames/Frame_0") != null && Engine.Find(Selection).activeInHierarchy, 15f));
    }

    /// <summary>The player owns one item of the type, picks it, and the card is made ready at once (as the tutorial does).</summary>
    private S_ConsumableCard StartWithCard(ConsumableType type)
    {
        // Owned types fill the first frames, so with exactly one type owned, Frame_0 holds it.
        StartAiBattle((type, 1));
        WaitSelection();
        Engine.Click(Selection + "/Frames/Frame_0");
        Engine.Click(Selection + "/Btn_Ready");
        Assert.True(StepUntil(() => _battle.timeStarted && Card != null, 10f));
        S_ConsumableCard card = Card;
        // SetCardReady skips the energy wait. The animator flag is then polled for up to a second.
        card.SetCardReady();
        Assert.True(StepUntil(() => Ready(card), 1f));
        return card;
    }

    private static bool Stunned(S_Unit unit)
    {
        return unit.GetComponent<Animator>().GetBool("Stunned");
    }

    [Fact]
    public void TheOwnedPickFliesIntoTheSlotAndItsCountDropsAndIsSaved()
    {
        // The two owned types take frames 0 and 1 with their counts. Frame 2 holds an unowned type
        // and carries no info.
        StartAiBattle((ConsumableType.JOLLY_BOMB, 3), (ConsumableType.SKUNK, 1));
        WaitSelection();
        Assert.Equal("x3", Find<Text>(Selection + "/Frames/Frame_0/Text_Count").text);
        Assert.Equal("x1", Find<Text>(Selection + "/Frames/Frame_1/Text_Count").text);
        Assert.Equal(ConsumableType.CALLING_CARD, Find<S_ConsumableSelectionFrame>(Selection + "/Frames/Frame_2").conType);
        Assert.Null(Find<S_ConsumableSelectionFrame>(Selection + "/Frames/Frame_2").consumableInfo);

        // Selection is single: the last frame clicked stays selected and the earlier one is
        // cleared.
        Engine.Click(Selection + "/Frames/Frame_1");
        Engine.Click(Selection + "/Frames/Frame_0");
        Assert.True(Find<Animator>(Selection + "/Frames/Frame_0").GetBool("Selected"));
        Assert.False(Find<Animator>(Selection + "/Frames/Frame_1").GetBool("Selected"));
        Engine.Click(Selection + "/Btn_Ready");
        Assert.False(Find<Button>(Selection + "/Btn_Ready").interactable);

        Assert.True(StepUntil(() => Card != null, 5f));
        Assert.IsType<S_ConCard_JollyBomb>(Card);
        RectTransform rect = Card.GetComponent<RectTransform>();
        // The card starts away from its slot and flies in until its anchored position reaches
        // zero.
        Assert.NotEqual(Vector2.zero, rect.anchoredPosition);
        Assert.True(StepUntil(() => rect.anchoredPosition == Vector2.zero, 3f));
        Assert.True(StepUntil(() => _battle.timeStarted, 5f));
        Assert.True(StepUntil(() => !Engine.Find(Selection).activeSelf, 1f));

        // Picking spends one item: JOLLY_BOMB goes from 3 to 2 and SKUNK is untouched. The saved
        // JSON holds the same 2.
        Assert.Equal(2, Owned(ConsumableType.JOLLY_BOMB));
        Assert.Equal(1, Owned(ConsumableType.SKUNK));
        PD_Consumables saved = JsonUtility.FromJson<PD_Consumables>(_playerManager.PlayerSavedConsumable);
        Assert.Equal(2, saved.GetInfo(ConsumableType.JOLLY_BOMB).consumableAmount);
    }

    [Fact]
    public void TheCountdownEndsThePickAndWithNothingOwnedTheBattleStartsWithoutACard()
    {
        StartAiBattle((ConsumableType.SKUNK, 2));
        WaitSelection();
        Engine.Click(Selection + "/Frames/Frame_0");
        // Ready is never pressed here. After 9 seconds there is still no card, and within the next
        // 4 the counter shows 0 and the selected Skunk card arrives anyway, taking SKUNK from 2 to
        // 1.
        Engine.Step(9f);
        Assert.Null(Card);
        Assert.True(StepUntil(() => Card != null, 4f));
        Assert.Equal("0", Find<Text>(Selection + "/Counter/Text_Counter").text);
        Assert.IsType<S_ConCard_Skunk>(Card);
        Assert.Equal(1, Owned(ConsumableType.SKUNK));

        // Second run with nothing owned: all twelve frames lack info. Choosing a frame and
        // pressing Ready starts the battle with an empty slot and spends nothing.
        Restart(null);
        StartAiBattle();
        WaitSelection();
        for (int i = 0; i < 12; i++)
        {
            Assert.Null(Find<S_ConsumableSelectionFrame>(Selection + "/Frames/Frame_" + i).consumableInfo);
        }
        Engine.Click(Selection + "/Frames/Frame_4");
        Engine.Click(Selection + "/Btn_Ready");
        Assert.True(StepUntil(() => _battle.timeStarted, 10f));
        Assert.Null(Card);
        Assert.Equal(0, Owned(ConsumableType.JOLLY_BOMB));
    }

    [Fact]
    public void AUsedCardCoolsDownAndIsReadyAgainAndOneDroppedBackInItsSlotIsNotUsed()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.JOLLY_BOMB);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 2);
        Engine.Step(1.2f);
        // Dropping the card back on its own slot does not use it: the enemy is unhurt, the card
        // stays ready and snaps back into place.
        Engine.Drag(card.gameObject, Engine.Find(ControlPath + "/Consumable/Card"));
        Engine.Step(0.5f);
        Assert.Equal(enemy.MaxHealth, enemy.Health);
        Assert.True(Ready(card));
        Assert.Equal(Vector2.zero, card.GetComponent<RectTransform>().anchoredPosition);

        // A drop on the enemy platform damages the hero, starts the cooldown and sends the card
        // back to the slot.
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.5f);
        double afterOne = enemy.Health;
        Assert.True(afterOne < enemy.MaxHealth);
        Assert.False(Ready(card));
        Assert.Equal(Vector2.zero, card.GetComponent<RectTransform>().anchoredPosition);

        // A drop during the cooldown does nothing, so health stays at afterOne.
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.5f);
        Assert.Equal(afterOne, enemy.Health);
        // The card is not ready about 12.5 seconds after its use but is ready within 3 more, in
        // line with the 15 s cooldown the item detail shows.
        Assert.False(StepUntil(() => Ready(card), 12f));
        Assert.True(StepUntil(() => Ready(card), 3f));
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.5f);
        // The second blast takes another 30% of max health; with a max of 1000 that is 300 more.
        Assert.Equal(afterOne - 0.3 * enemy.MaxHealth, enemy.Health, 3);
    }

    [Fact]
    public void TheCallingCardBeamsInARobotThatShootsTheEnemyInItsLane()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.CALLING_CARD);
        S_Unit enemy = Place(_right, HeroId.COMBATWOMBAT, 1);
        Engine.Step(1.2f);
        Engine.Drag(card.gameObject, Platform(Left, 1));
        // The robot appears under own platform 1 and is recorded as the tower's consumable
        // instance. Its first hit leaves the enemy on the same platform id at 75% health, and the
        // robot is gone within 12 seconds.
        Assert.True(StepUntil(() => Platform(Left, 1).GetComponentInChildren<S_CU_RobomanHeavy>() != null, 3f));
        S_CU_RobomanHeavy robot = Platform(Left, 1).GetComponentInChildren<S_CU_RobomanHeavy>();
        Assert.Same(robot.gameObject, _left.consumableInstance);
        Assert.True(StepUntil(() => enemy.Health < enemy.MaxHealth, 3f));
        Assert.Equal(0.75 * enemy.MaxHealth, enemy.Health, 3);
        Assert.True(StepUntil(() => robot == null, 12f));
    }

    [Fact]
    public void TheEnergyBarGivesEachOwnHeroAnAuraAndFasterSpecialCharge()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.ENERGY_BAR);
        S_Unit hero = Place(_left, HeroId.SQUARREL, 2);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 2);
        Engine.Step(0.5f);
        // Dropped on an empty own platform, the bar still affects every own hero: the own hero
        // gets a skill-gain mod of 2 and an aura, and the enemy gets neither. Both the mod and the
        // aura are gone after 10 seconds.
        Engine.Drag(card.gameObject, Platform(Left, 0));
        Engine.Step(0.5f);
        Assert.Equal(2, (int)hero.statsModContainer.SkillGainModValue);
        Assert.Equal(0, (int)enemy.statsModContainer.SkillGainModValue);
        Assert.NotNull(hero.transform.Find("P_ConObj_EnergyBar_Aura(Clone)"));
        Engine.Step(10f);
        Assert.Equal(0, (int)hero.statsModContainer.SkillGainModValue);
        Assert.Null(hero.transform.Find("P_ConObj_EnergyBar_Aura(Clone)"));
    }

    [Fact]
    public void TheFlashBangStunsTheHeroesItLandsOnForItsDuration()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.FLASH_BANG);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 2);
        S_Unit far = Place(_right, HeroId.SQUARREL, 4);
        Engine.Step(1.2f);
        // Only the hero where the bang lands is stunned; the one on platform 4 is not. The stun
        // holds at 4.3 seconds and clears within 1.5 more.
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.3f);
        Assert.True(Stunned(enemy));
        Assert.False(Stunned(far));
        Engine.Step(4f);
        Assert.True(Stunned(enemy));
        Assert.True(StepUntil(() => !Stunned(enemy), 1.5f));
    }

    [Fact]
    public void TheHoneycombBarrierStandsAtTheWallForItsDurationAndReflectsEnemyShots()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.HONEYCOMB_BARRIER);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 2);
        Engine.Step(1.2f);
        Engine.Drag(card.gameObject, Platform(Left, 2));
        Engine.Step(0.2f);
        // The barrier spawns as a child of the player's wall spawn point rather than of the chosen
        // platform.
        Transform wall = Engine.Find(Left + "/WallSpawnPoint").transform;
        GameObject barrier = wall.Find("P_ConObj_HoneycombBarrier_Buff(Clone)").gameObject;

        // Console output is captured so that any exception logged while the bullet flies fails the
        // test.
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        // A bullet owned by the right tower is fired leftwards at height 4 with 100 damage. Once
        // reflected, it must hit the enemy for exactly that 100.
        GameObject shot = Object.Instantiate(Resources.Load<GameObject>("Battle/Bullets/P_Squarrel_Stunrel"));
        S_UnitBullet bullet = shot.GetComponent<S_UnitBullet>();
        shot.transform.position = new Vector3(0f, 4f, 0f);
        bullet.InitializeSpecialBullet(_right, 100, BulletType.NORMAL);
        shot.GetComponent<Rigidbody2D>().velocity = new Vector2(-5f, 0f);
        Assert.True(StepUntil(() => enemy.Health == enemy.MaxHealth - 100, 2f));
        Assert.DoesNotContain("Exception", log.ToString());

        // After 10 more seconds the barrier object is destroyed within 2.
        Engine.Step(10f);
        Assert.True(StepUntil(() => barrier == null, 2f));
    }

    [Fact]
    public void TheJollyBombHurtsEveryHeroInItsBlast()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.JOLLY_BOMB);
        S_Unit enemy = Place(_right, HeroId.SQUARREL, 2);
        S_Unit far = Place(_right, HeroId.SQUARREL, 4);
        Engine.Step(1.2f);
        double before = enemy.Health;
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.2f);
        // Only the hero at the landing point loses 30% of max health; the hero on platform 4 stays
        // full.
        Assert.Equal(before - 0.3 * enemy.MaxHealth, enemy.Health, 3);
        Assert.Equal(far.MaxHealth, far.Health);
    }

    [Fact]
    public void TheMagicCubeGivesFiveEnergyASecondForTenSeconds()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.MAGIC_CUBE);
        C_TowerControl_Player control = (C_TowerControl_Player)_left.towerControl;
        // Energy is zeroed to measure the natural gain over 3 seconds, then zeroed again after the
        // drop. The boosted 3 seconds must beat the natural gain by at least 10; with a natural
        // gain of 3, at least 13 is needed.
        control.IncrementEnergyValue(-control.CurrentEnergyCount);
        int start = control.CurrentEnergyCount;
        Engine.Step(3f);
        int natural = control.CurrentEnergyCount - start;
        Engine.Drag(card.gameObject, Platform(Left, 2));
        Assert.NotNull(Engine.Find(ControlPath + "/Hand/P_ConObj_MagicCube_Energy(Clone)"));
        control.IncrementEnergyValue(-control.CurrentEnergyCount);
        Engine.Step(3f);
        Assert.True(control.CurrentEnergyCount - natural >= 10, "energy " + control.CurrentEnergyCount + " natural " + natural);
        // The energy effect object under the hand disappears within 9 more seconds.
        Assert.True(StepUntil(() => Engine.Find(ControlPath + "/Hand/P_ConObj_MagicCube_Energy(Clone)") == null, 9f));
    }

    [Fact]
    public void TheOoglitarGivesEachOwnHeroAmmoAndAFireBuff()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.OOGLITAR);
        S_Unit hero = Place(_left, HeroId.COMBATWOMBAT, 2);
        Engine.Step(0.5f);
        Engine.Drag(card.gameObject, Platform(Left, 0));
        Engine.Step(0.2f);
        Assert.NotNull(hero.transform.Find("P_ConObj_Ooglitar_FireBuff(Clone)"));
        Assert.True(StepUntil(() => hero.HasBullet, 1f));
        // Besides the fire buff, the hero's first bullet carries a charge count of 3.
        Assert.Equal(3, (int)hero.FetchFirstBullet(false).chargeCount);
    }

    [Fact]
    public void TheOoglyStatueClearsTheTilesItLandsOnAndTheGridRefills()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.OOGLY_STATUE);
        C_Grid grid = Find<C_Grid>("BattleScreen/Grid");
        S_Tile target = null;
        foreach (S_Tile tile in grid.GetComponentsInChildren<S_Tile>())
        {
            // Picks the tile at grid x 4, y 3 as the drop target.
            if (tile.XInfo == 4 && tile.YInfo == 3) target = tile;
        }
        // Snapshot of the tile objects, used to count which tiles survive the clear.
        List<S_Tile> before = new List<S_Tile>(grid.GetComponentsInChildren<S_Tile>());
        Engine.Drag(card.gameObject, target.gameObject);
        Engine.Step(0.2f);
        Assert.True(target.ClearableComponent.IsClearing);
        Assert.True(StepUntil(() => Engine.Find("P_ConObj_OoglyStatue(Clone)") == null, 1f));
        Engine.Step(3f);
        S_Tile[] after = grid.GetComponentsInChildren<S_Tile>();
        // After refilling, the grid again holds xDim times yDim tiles, and at least two of them
        // are new objects.
        Assert.Equal(grid.xDim * grid.yDim, after.Length);
        int kept = 0;
        foreach (S_Tile tile in after) if (before.Contains(tile)) kept++;
        Assert.True(kept < after.Length - 1);
    }

    [Fact]
    public void TheReplicatorCopiesTheHeroOntoEveryFreeOwnPlatformAtHalfStrength()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.REPLICATOR_3000);
        S_Unit hero = Place(_left, HeroId.SQUARREL, 2);
        Place(_left, HeroId.PLATYPUSREX, 0);
        Engine.Step(0.5f);
        Engine.Drag(card.gameObject, Platform(Left, 2));
        // Copies fill the free own platforms 1, 3 and 4. Platform 0 keeps its other hero, and the
        // copy has half the source hero's max health.
        Assert.True(StepUntil(() => UnitOn(_left, 1) != null && UnitOn(_left, 3) != null && UnitOn(_left, 4) != null, 3f));
        S_Unit copy = UnitOn(_left, 4);
        Assert.Equal(HeroId.SQUARREL, copy.heroId);
        Assert.Equal(hero.MaxHealth / 2, copy.MaxHealth, 3);
        Assert.Equal(HeroId.PLATYPUSREX, UnitOn(_left, 0).heroId);
        // The tower's consumable instance is cleared within 2 seconds of the copying.
        Assert.True(StepUntil(() => _left.consumableInstance == null, 2f));
    }

    [Fact]
    public void TheSkunkPoisonsTheHeroesItLandsOnEverySecond()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.SKUNK);
        S_Unit enemy = Place(_right, HeroId.COMBATWOMBAT, 2);
        Engine.Step(1.2f);
        Engine.Drag(card.gameObject, Platform(Right, 2));
        Engine.Step(0.2f);
        // Poison is an object attached to the hero. Three seconds later health has dropped by at
        // least two ticks of 5% of max, with a 0.001 tolerance.
        Assert.NotNull(enemy.transform.Find("P_ConObj_Skunk_Poison(Clone)"));
        double before = enemy.Health;
        Engine.Step(3f);
        Assert.True(enemy.Health <= before - 2 * 0.05 * enemy.MaxHealth + 0.001, "health " + enemy.Health);
        Assert.True(StepUntil(() => enemy.transform.Find("P_ConObj_Skunk_Poison(Clone)") == null, 10f));
        // When the poison object is gone, health sits at exactly 50% of max, ten ticks of 5%.
        Assert.Equal(0.5 * enemy.MaxHealth, enemy.Health, 3);
    }

    [Fact]
    public void TheClawTakesAnEnemyHeroAndDropsACopyOnTheOwnSide()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.THE_CLAW);
        S_Unit enemy = Place(_right, HeroId.PENGUINATOR, 2);
        S_Unit own = Place(_left, HeroId.SQUARREL, 2);
        // A drop on an own platform takes nothing: the own hero stays on platform 2.
        Engine.Drag(card.gameObject, Platform(Left, 2));
        Engine.Step(3f);
        Assert.NotNull(own);
        Assert.Same(own, UnitOn(_left, 2));

        card.SetCardReady();
        Engine.Step(0.2f);
        Engine.Drag(card.gameObject, Platform(Right, 2));
        float enemyY = enemy.transform.position.y;
        float highest = float.MinValue;
        // While the enemy is still at its original height, the highest hook position is tracked.
        // The hook must rise 6 units above the enemy before the enemy is lifted, and the enemy
        // object must be destroyed within 6 seconds.
        Assert.True(StepUntil(() =>
        {
            S_ConObj_TheClaw_Hook hook = enemy == null ? null : enemy.GetComponentInChildren<S_ConObj_TheClaw_Hook>();
            if (hook != null && enemy.transform.position.y == enemyY) highest = Mathf.Max(highest, hook.transform.position.y);
            return enemy == null;
        }, 6f));
        Assert.Equal(enemyY + 6f, highest, 2);
        // A PENGUINATOR copy then becomes active on own platform 1.
        Assert.True(StepUntil(() => UnitOn(_left, 1) != null && UnitOn(_left, 1).gameObject.activeSelf, 3f));
        Assert.Equal(HeroId.PENGUINATOR, UnitOn(_left, 1).heroId);
    }

    [Fact]
    public void TheUndyingHeroKeepsADeckHeroOnThePlatformUntilItEnds()
    {
        S_ConsumableCard card = StartWithCard(ConsumableType.UNDYING_HERO);
        // A drop on the empty own platform 3 puts a deck hero there at full health.
        Engine.Drag(card.gameObject, Platform(Left, 3));
        Assert.True(StepUntil(() => UnitOn(_left, 3) != null, 2f));
        S_Unit first = UnitOn(_left, 3);
        Assert.Equal(first.MaxHealth, first.Health);
        Engine.Step(1.2f);
        // Lethal damage swaps in a different unit within 3 seconds, and the platform is empty
        // within 12 seconds once the effect ends.
        first.TakeDamage(first.MaxHealth * 10, false);
        Assert.True(StepUntil(() => UnitOn(_left, 3) != null && UnitOn(_left, 3) != first, 3f));
        Assert.True(StepUntil(() => UnitOn(_left, 3) == null, 12f));
    }
}
