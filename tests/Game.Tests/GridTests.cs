/*
 * Builds a battle grid linked to a player tower from a test prefab on a preset 9 by 6 board, then
 * drives swipes through Engine and checks the tiles, bullets and energy that follow.
 * StartBattleGrid resets the engine, seeds Random with the test's seed and fills every cell from
 * PresetBoard. It then runs the controller setup in the same order the battle uses and calls
 * StartGrid, keeping the grid, control and first two units in fields for the tests to read. TileAt
 * returns the single tile at a cell and fails the test if there is none or more than one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The match-3 board joined to the player's tower as the battle joins them (C_Tower.InitializeGridLink):
/// swipes, clears, refills, and the bullets and energy they give.
/// </summary>
[Collection("Engine")]
public class GridTests
{
    private const int Width = 9;
    private const int Height = 6;
    private const int InitialEnergy = 10;
    /// <summary>
    /// PresetBoard picks from these five colours by (x + 2y) % 5, so their order decides where each
    /// colour lands.
    /// </summary>
    private static readonly ColorType[] Colors =
        { ColorType.RED, ColorType.GREEN, ColorType.BLUE, ColorType.PURPLE, ColorType.YELLOW };

    private C_Grid _grid;
    private C_TowerControl_Player _control;
    private S_Unit _attacker;
    private S_Unit _healer;

    /// <summary>
    /// No line anywhere; swiping (2,4) with (2,5) makes a red line on the bottom row, swiping (4,0)
    /// with (5,0) makes none.
    /// </summary>
    private static ColorType[,] PresetBoard()
    {
        ColorType[,] colors = new ColorType[Width, Height];
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                // Row neighbours differ by 1 in the index and column neighbours by 2, both mod 5,
                // so no two adjacent cells share a colour and no line exists. Example: (2,4) gets
                // (2 + 8) % 5 = 0, which is red.
                colors[x, y] = Colors[(x + 2 * y) % 5];
            }
        }
        // (1,5) is green by the formula and is set to red here. That makes (0,5) and (1,5) a red
        // pair next to a blue (2,5), so swapping in red from (2,4) completes three at x 0 to 2.
        // Swapping (4,0) yellow with (5,0) red puts red beside purple and green, and yellow beside
        // green and blue, so that swap makes no line.
        colors[1, 5] = ColorType.RED;
        return colors;
    }

    private void StartBattleGrid(int seed, ColorType[,] preset)
    {
        // Each call gets a new folder through GAME_DATA_DIR, set before the reset, so every test
        // starts with empty saved data.
        string dataDir = Path.Combine(Path.GetTempPath(), "grid-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
        // Seeded with the same value as the board's randomSeed below, so repeated runs of one test
        // draw the same random values.
        UnityEngine.Random.InitState(seed);

        // One NORMAL placement for each cell, 54 in all, each taking its colour from the preset.
        List<TilePosition> placements = new List<TilePosition>();
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                placements.Add(new TilePosition { x = x, y = y, color = preset[x, y], type = GenericTileType.NORMAL });
            }
        }
        PlayerAssets player = new PlayerAssets
        {
            controlType = ControlPanelType.PLAYER,
            playerDeck = new DeckInfo { cards = new CardInfo[0] },
            playerBattleSettings = new PlayerBattleSettings { minEnergy = 0, maxEnergy = 100, initialEnergy = InitialEnergy }
        };
        BattleBoard board = new BattleBoard
        {
            randomSeed = seed,
            players = new[] { player },
            customGridData = new CustomGridData { customTilePlacements = placements.ToArray() }
        };

        // The battle board and screen manager are set on the controllers before any of their
        // initialisation runs.
        GameObject root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/P_GridWithPlayerTower"));
        C_BattleScreenManager screenManager = root.GetComponent<C_BattleScreenManager>();
        C_Battle battle = screenManager.GetGameController<C_Battle>();
        _grid = screenManager.GetGameController<C_Grid>();
        C_Tower tower = battle.controllerTowerPlayers[0];
        battle.battleBoardData = board;
        _grid.screenManager = screenManager;
        tower.screenManager = screenManager;

        // What C_Tower.PostInitSetting does for a PLAYER tower, with the control already in the view.
        tower.InitializeTowerSettings(0, ControlPanelType.PLAYER, "Player", 1);
        // This cast throws InvalidCastException if the prefab's tower control is not a player
        // control.
        _control = (C_TowerControl_Player)tower.towerControl;
        _control.InitializeTowerControl(tower);
        _control.deck = player.playerDeck;
        // Setup runs as a coroutine on the screen manager, and the one-second step gives it frames
        // to finish before the grid is linked.
        screenManager.StartCoroutine(Initialize(_grid, _control, player));
        Engine.Step(1f);

        // What C_Battle.PostInitSetting and StartBattleRoutine do with the grid.
        tower.InitializeGridLink(_grid);
        _grid.towerId = tower.towerId;
        _grid.StartGrid();
        Engine.Step(2f);

        // These are the tower's first two units; the swipe test expects the red line's bullet on
        // unitList[0].
        _attacker = tower.unitList[0];
        _healer = tower.unitList[1];
    }

    private static IEnumerator Initialize(C_Grid grid, C_TowerControl_Player control, PlayerAssets player)
    {
        // The order matters here: the grid controller is set up, then the grid's post-init, then
        // the player control with the player's assets.
        yield return grid.InitializeController();
        yield return grid.PostInitSetting();
        yield return control.InitializePlayerControl(player);
    }

    private S_Tile TileAt(int x, int y)
    {
        S_Tile found = null;
        foreach (S_Tile tile in _grid.GetComponentsInChildren<S_Tile>())
        {
            // Assert.Null fails the test when two tiles report the same cell, and Assert.NotNull
            // fails it when no tile does.
            if (tile.XInfo == x && tile.YInfo == y)
            {
                Assert.Null(found);
                found = tile;
            }
        }
        Assert.NotNull(found);
        return found;
    }

    [Fact]
    public void PresetBoardComesOutAsSet()
    {
        StartBattleGrid(11, PresetBoard());

        ColorType[,] preset = PresetBoard();
        // All 54 tiles exist. The loop then checks each tile's colour and world position against a
        // fresh copy of the preset.
        Assert.Equal(Width * Height, _grid.GetComponentsInChildren<S_Tile>().Length);
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                S_Tile tile = TileAt(x, y);
                Assert.Equal(preset[x, y], tile.ColorComponent.Color);
                // GetWorldPosition's result is cast so that both sides compare as Vector3.
                Assert.Equal((Vector3)_grid.GetWorldPosition(x, y), tile.transform.position);
            }
        }
    }

    [Fact]
    public void SwipeMakingALineClearsItRefillsAndFeedsTheHeroesAndEnergy()
    {
        StartBattleGrid(12, PresetBoard());
        int clearSteps = 0;
        // Counts clear steps. Refills can form further lines, so the test asks for at least one.
        _grid.OnTilesCleared += (sender, cleared) => clearSteps++;

        Engine.Drag(TileAt(2, 4).gameObject, TileAt(2, 5).gameObject);
        Engine.Step(4f);

        Assert.True(clearSteps >= 1);
        // The red line went to the attacker as one bullet of three; energy got one per cleared tile.
        BulletInfo bullet = _attacker.FetchFirstBullet(false);
        Assert.NotNull(bullet);
        Assert.Equal(3, (int)bullet.chargeCount);
        Assert.False((bool)bullet.isYellow);
        // The three red tiles raise energy from 10 to 13, and any later clears only add to that,
        // hence the lower bound.
        Assert.True(_control.CurrentEnergyCount >= InitialEnergy + 3);

        // Every cell holds one still tile again.
        Assert.Equal(Width * Height, _grid.GetComponentsInChildren<S_Tile>().Length);
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                // A tile still moving 4 seconds after the drag fails the test here.
                Assert.False(TileAt(x, y).MovableComponent.isMoving);
            }
        }
    }

    [Fact]
    public void SwipeMakingNoLineSwapsBackAndGivesNothing()
    {
        StartBattleGrid(13, PresetBoard());
        int clearSteps = 0;
        int swapEnds = 0;
        _grid.OnTilesCleared += (sender, cleared) => clearSteps++;
        _grid.OnTileSwapEnd += (sender, args) => swapEnds++;
        S_Tile left = TileAt(4, 0);
        S_Tile right = TileAt(5, 0);

        Engine.Drag(left.gameObject, right.gameObject);
        Engine.Step(1f);

        // The swipe ends as a swap exactly once and clears nothing. The same tile objects are back
        // at their own cells, and left sits at (4,0)'s world position.
        Assert.Equal(1, swapEnds);
        Assert.Equal(0, clearSteps);
        Assert.Same(left, TileAt(4, 0));
        Assert.Same(right, TileAt(5, 0));
        Assert.Equal((Vector3)_grid.GetWorldPosition(4, 0), left.transform.position);
        // Nothing was cleared, so neither unit holds a bullet and energy stays at 10.
        Assert.False(_attacker.HasBullet);
        Assert.False(_healer.HasBullet);
        Assert.Equal(InitialEnergy, _control.CurrentEnergyCount);
    }
}
