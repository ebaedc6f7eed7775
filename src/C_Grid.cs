using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match-3 board of the human player. Cells are [x, y] with x the column (0 on the left) and
/// y the row (0 at the top). A swipe swaps two neighbours and swaps back when no line of three
/// forms; lines of three or more clear, four in a line leave a power tile (clears the 3x3 around
/// it when cleared or swiped) and five a lightning crystal (swiped, it clears every tile of the
/// neighbour's colour). Every clear step raises OnTilesCleared, which the player's tower control
/// turns into bullets and energy; then the board fills and cascades until it is still.
/// </summary>
public class C_Grid : C_GameController
{
    private const string GRID_SETTINGS_PATH = "21_ScriptableObjects/00_Global/GridSettings";
    private const int MAX_SHUFFLE_TRIES = 100;
    private const int MAX_MATCH_SOUND_INDEX = 7;

    [Header("Grid")]
    public int xDim;
    public int yDim;
    public GameObject tilePrefab;

    public int towerId;

    private SO_GridSettings _gridSettings;
    private float _dropTime;
    private float _swapSpeed;
    private float _fillTime;
    private float _fillTimeWait;
    private float _failSwapTime;
    private float _tileTipsWaitTime;

    private S_Tile[,] _tiles;
    private BattleBoard _boardData;
    private System.Random _random;
    private Queue<ColorType> _customColorDrops = new Queue<ColorType>();

    private bool _newTilesActive = true;
    private bool _newTilesClearable = true;

    private bool _gridStarted;
    private bool _boardBuilt;
    private bool _firstFillDone;
    private bool _filling;
    private bool _fillRequested;
    private bool _swapping;
    private bool _overtime;

    private S_Tile _pressedTile;
    private float _idleTime;

    public event EventHandler<TileSwipedInfo> OnTileSwiped;
    public event EventHandler<TileSwipedInfo> OnPowerTileSwiped;
    public event EventHandler<ClearedTiles> OnTilesCleared;
    public event EventHandler OnTileSwapEnd;
    public event EventHandler OnFillDone;
    public event EventHandler OnFirstFillEnd;
    public event EventHandler OnLightningCrystalActivated;

    public override IEnumerator InitializeController()
    {
        _gridSettings = Resources.Load<SO_GridSettings>(GRID_SETTINGS_PATH);

        _dropTime = _gridSettings.dropTime;
        _swapSpeed = _gridSettings.swapSpeed;
        _fillTime = _gridSettings.fillTime;
        _fillTimeWait = _gridSettings.fillTimeWait;
        _failSwapTime = _gridSettings.failSwapTime;
        _tileTipsWaitTime = _gridSettings.tileTipsWaitTime;

        S_Tile_Movable.momentumSpeed = _gridSettings.momentumSpeed;
        S_Tile_Movable.shakeAmplitude = _gridSettings.shakeAmplitude;
        S_Tile_Movable.shakeSpeed = _gridSettings.shakeSpeed;

        _tiles = new S_Tile[xDim, yDim];
        _initialized = true;
        yield break;
    }

    /// <summary>
    /// Reads the board here: the screen manager hands it to C_Battle during the first pass.
    /// </summary>
    public override IEnumerator PostInitSetting()
    {
        if (screenManager != null)
        {
            C_Battle controllerBattle = screenManager.GetGameController<C_Battle>();
            if (controllerBattle != null)
            {
                _boardData = controllerBattle.battleBoardData;
            }
        }
        yield break;
    }

    /// <summary>
    /// Creates every tile at once above the board and drops it into its cell, so the tiles exist
    /// when this returns; OnFirstFillEnd is raised once they have landed. Colours come from the
    /// board's custom placements, then the queued custom colours, then the board's random seed.
    /// </summary>
    public void StartGrid()
    {
        if (_gridStarted)
        {
            return;
        }
        _gridStarted = true;

        int seed = 0;
        if (_boardData != null)
        {
            seed = _boardData.randomSeed;
        }
        if (seed == 0)
        {
            seed = UnityEngine.Random.Range(1, int.MaxValue);
        }
        _random = new System.Random(seed);

        _filling = true;
        FillStep();
        _boardBuilt = true;
        StartCoroutine(FillRoutine(false));
    }

    #region Tile Settings
    /// <summary>
    /// Sets both flags on every tile; the nullable pair sets them for tiles spawned later
    /// (null keeps the current default).
    /// </summary>
    public void SetAllTileActive(bool active, bool clearable, bool? newTilesActive = null, bool? newTilesClearable = null)
    {
        if (_tiles != null)
        {
            foreach (S_Tile tile in _tiles)
            {
                if (tile != null)
                {
                    tile.SetTileActive(active, clearable);
                }
            }
        }

        if (newTilesActive.HasValue)
        {
            _newTilesActive = newTilesActive.Value;
        }
        if (newTilesClearable.HasValue)
        {
            _newTilesClearable = newTilesClearable.Value;
        }
    }

    public void SetTileActive(int x, int y, bool active, bool clearable = true)
    {
        S_Tile tile = GetTile(x, y);
        if (tile != null)
        {
            tile.SetTileActive(active, clearable);
        }
    }

    /// <summary>
    /// The callback goes with the tile now at (x, y), wherever it moves, and runs once when that
    /// tile is cleared.
    /// </summary>
    public void SetTileOnClearCallback(int x, int y, EventHandler callback)
    {
        S_Tile tile = GetTile(x, y);
        if (tile != null)
        {
            tile.SetOnClearCallback(callback);
        }
    }

    /// <summary>
    /// Queues a colour for the next spawned tile, ahead of the random colours.
    /// </summary>
    public void AddCustomColorDrop(ColorType color)
    {
        _customColorDrops.Enqueue(color);
    }

    public void OnOvertimeInit()
    {
        if (_overtime || _gridSettings == null)
        {
            return;
        }
        _overtime = true;

        _dropTime *= _gridSettings.overtimeDropTimeMultiplier;
        _fillTime *= _gridSettings.overtimeFillTimeMultiplier;
        _fillTimeWait *= _gridSettings.overtimeFillTimeWaitMultiplier;
    }
    #endregion

    #region Positions
    /// <summary>
    /// World centre of cell (x, y); one world unit per cell, the board centred on this object.
    /// </summary>
    public Vector2 GetWorldPosition(float x, float y)
    {
        return new Vector2(transform.position.x - xDim / 2f + x, transform.position.y + yDim / 2f - y);
    }

    private S_Tile GetTile(int x, int y)
    {
        if (_tiles == null || x < 0 || y < 0 || x >= xDim || y >= yDim)
        {
            return null;
        }
        return _tiles[x, y];
    }

    private bool IsAdjacent(S_Tile a, S_Tile b)
    {
        return Mathf.Abs(a.XInfo - b.XInfo) + Mathf.Abs(a.YInfo - b.YInfo) == 1;
    }
    #endregion

    #region Swipe
    private bool CanSwipe
    {
        get { return _firstFillDone && !_filling && !_swapping; }
    }

    public void PressTile(S_Tile tile)
    {
        _pressedTile = null;
        if (CanSwipe && tile.tileActive && GetTile(tile.XInfo, tile.YInfo) == tile)
        {
            _pressedTile = tile;
        }
    }

    public void EnterTile(S_Tile tile)
    {
        if (_pressedTile == null || !CanSwipe)
        {
            return;
        }
        if (GetTile(tile.XInfo, tile.YInfo) != tile || !IsAdjacent(_pressedTile, tile))
        {
            return;
        }

        S_Tile pressedTile = _pressedTile;
        _pressedTile = null;
        StartCoroutine(SwipeRoutine(pressedTile, tile));
    }

    public void ReleaseTile()
    {
        _pressedTile = null;
    }

    /// <summary>
    /// A swiped power tile or lightning crystal fires where it is (its neighbour only gives the
    /// colour, and need not be active); two normal tiles need both to be active and swap, and
    /// swap back when no line forms.
    /// </summary>
    private IEnumerator SwipeRoutine(S_Tile tile, S_Tile otherTile)
    {
        if (tile.Type == GenericTileType.NORMAL && !otherTile.tileActive)
        {
            yield break;
        }

        _swapping = true;
        _idleTime = 0;
        PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tile_Swap);

        if (tile.Type != GenericTileType.NORMAL)
        {
            ActivateSpecialTile(tile, otherTile);
            yield break;
        }
        if (otherTile.Type != GenericTileType.NORMAL)
        {
            ActivateSpecialTile(otherTile, tile);
            yield break;
        }

        int x = tile.XInfo;
        int y = tile.YInfo;
        int otherX = otherTile.XInfo;
        int otherY = otherTile.YInfo;

        SwapInGrid(x, y, otherX, otherY);
        bool lineFormed = FindLines().Exists(line => line.Contains(tile) || line.Contains(otherTile));
        if (!lineFormed)
        {
            SwapInGrid(x, y, otherX, otherY);
            tile.MovableComponent.MoveBackAndForth(otherX, otherY, _failSwapTime);
            otherTile.MovableComponent.MoveBackAndForth(x, y, _failSwapTime);
            yield return new WaitUntil(TilesStill);

            RaiseEvent(OnTileSwapEnd);
            _swapping = false;
            yield break;
        }

        tile.MovableComponent.Move(otherX, otherY, false, 0f, _swapSpeed, false);
        otherTile.MovableComponent.Move(x, y, false, 0f, _swapSpeed, false);
        yield return new WaitUntil(TilesStill);

        RaiseEvent(OnTileSwapEnd);

        ColorType color = tile.ColorComponent.Color;
        ClearedTiles cleared = ClearAllValidMatches(tile, otherTile, 0);
        int count = (cleared != null) ? (int)cleared.TotalTileCount : 0;
        if (OnTileSwiped != null)
        {
            OnTileSwiped(this, new TileSwipedInfo(GenericTileType.NORMAL, color, count));
        }

        _swapping = false;
        StartFill(true, 1);
    }

    private void SwapInGrid(int x, int y, int otherX, int otherY)
    {
        S_Tile tile = _tiles[x, y];
        _tiles[x, y] = _tiles[otherX, otherY];
        _tiles[otherX, otherY] = tile;
    }

    private void ActivateSpecialTile(S_Tile specialTile, S_Tile otherTile)
    {
        GenericTileType type = specialTile.Type;
        ColorType color = specialTile.ColorComponent.Color;
        ClearedTiles cleared = new ClearedTiles();
        cleared.Init();

        if (type == GenericTileType.LIGHTNING_CRYSTAL)
        {
            PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tile_Lightning);
            ColorType targetColor = otherTile.ColorComponent.Color;
            ClearTileInternal(specialTile, cleared);
            foreach (S_Tile tile in _tiles)
            {
                if (tile != null && tile.tileClearable && (targetColor == ColorType.ANY || tile.ColorComponent.Color == targetColor))
                {
                    ClearTileInternal(tile, cleared);
                }
            }
            PlaySound(GameDefine.AudioDefine.SOUND_SFX_TileClear_Lightning);
            RaiseEvent(OnLightningCrystalActivated);
        }
        else
        {
            PlaySound(GameDefine.AudioDefine.SOUND_SFX_PowerTile_2);
            ClearTileInternal(specialTile, cleared);
            if (OnPowerTileSwiped != null)
            {
                OnPowerTileSwiped(this, new TileSwipedInfo(type, color, cleared.TotalTileCount));
            }
        }

        RaiseTilesCleared(cleared);
        if (OnTileSwiped != null)
        {
            OnTileSwiped(this, new TileSwipedInfo(type, color, cleared.TotalTileCount));
        }

        _swapping = false;
        StartFill(true, 1);
    }
    #endregion

    #region Clear
    /// <summary>
    /// Clears the tile at (x, y) now, if it is there, clearable and not already clearing, and
    /// raises OnTilesCleared for it; the board is not refilled (see DoFill).
    /// </summary>
    public bool ClearTile(int x, int y)
    {
        S_Tile tile = GetTile(x, y);
        if (tile == null || !tile.tileClearable || tile.ClearableComponent.IsClearing)
        {
            return false;
        }

        ClearedTiles cleared = new ClearedTiles();
        cleared.Init();
        ClearTileInternal(tile, cleared);
        PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tile_Clear);
        RaiseTilesCleared(cleared);
        return true;
    }

    /// <summary>
    /// Lines of three or more clearable tiles of one colour, in rows and columns.
    /// </summary>
    private List<List<S_Tile>> FindLines()
    {
        List<List<S_Tile>> lines = new List<List<S_Tile>>();

        for (int y = 0; y < yDim; y++)
        {
            List<S_Tile> run = new List<S_Tile>();
            for (int x = 0; x < xDim; x++)
            {
                AddToRun(run, _tiles[x, y], lines);
            }
            CloseRun(run, lines);
        }

        for (int x = 0; x < xDim; x++)
        {
            List<S_Tile> run = new List<S_Tile>();
            for (int y = 0; y < yDim; y++)
            {
                AddToRun(run, _tiles[x, y], lines);
            }
            CloseRun(run, lines);
        }

        return lines;
    }

    private void AddToRun(List<S_Tile> run, S_Tile tile, List<List<S_Tile>> lines)
    {
        if (!IsMatchable(tile))
        {
            CloseRun(run, lines);
            return;
        }
        if (run.Count > 0 && run[0].ColorComponent.Color != tile.ColorComponent.Color)
        {
            CloseRun(run, lines);
        }
        run.Add(tile);
    }

    private void CloseRun(List<S_Tile> run, List<List<S_Tile>> lines)
    {
        if (run.Count >= 3)
        {
            lines.Add(new List<S_Tile>(run));
        }
        run.Clear();
    }

    private bool IsMatchable(S_Tile tile)
    {
        return tile != null && tile.tileClearable && tile.Type != GenericTileType.LIGHTNING_CRYSTAL
            && !tile.ClearableComponent.IsClearing;
    }

    /// <summary>
    /// Clears every line on the board as one step and raises OnTilesCleared for it. A line of four
    /// keeps one tile as a power tile, five or more as a lightning crystal: the swiped tile when it
    /// is in the line. Returns null when there was no line.
    /// </summary>
    private ClearedTiles ClearAllValidMatches(S_Tile swipedTile, S_Tile otherTile, int cascade)
    {
        List<List<S_Tile>> lines = FindLines();
        if (lines.Count == 0)
        {
            return null;
        }

        HashSet<S_Tile> toClear = new HashSet<S_Tile>();
        Dictionary<S_Tile, GenericTileType> newSpecialTiles = new Dictionary<S_Tile, GenericTileType>();
        foreach (List<S_Tile> line in lines)
        {
            if (line.Count >= 4)
            {
                S_Tile keptTile = line[1];
                if (line.Contains(swipedTile))
                {
                    keptTile = swipedTile;
                }
                else if (line.Contains(otherTile))
                {
                    keptTile = otherTile;
                }

                if (keptTile.Type == GenericTileType.NORMAL && !newSpecialTiles.ContainsKey(keptTile))
                {
                    newSpecialTiles.Add(keptTile, (line.Count >= 5) ? GenericTileType.LIGHTNING_CRYSTAL : GenericTileType.POWER);
                }
            }
            foreach (S_Tile tile in line)
            {
                toClear.Add(tile);
            }
        }

        ClearedTiles cleared = new ClearedTiles();
        cleared.Init();
        foreach (S_Tile tile in toClear)
        {
            if (!newSpecialTiles.ContainsKey(tile))
            {
                ClearTileInternal(tile, cleared);
            }
        }

        foreach (KeyValuePair<S_Tile, GenericTileType> pair in newSpecialTiles)
        {
            if (pair.Key == null || pair.Key.ClearableComponent.IsClearing)
            {
                continue;
            }
            pair.Key.SetType(pair.Value);
            if (pair.Value == GenericTileType.LIGHTNING_CRYSTAL)
            {
                pair.Key.ColorComponent.SetColor(ColorType.ANY);
            }
            PlaySound(GameDefine.AudioDefine.SOUND_SFX_PowerTile_1);
        }

        PlaySound(MatchSound(cascade));
        RaiseTilesCleared(cleared);
        return cleared;
    }

    private string MatchSound(int cascade)
    {
        switch (Mathf.Min(cascade, MAX_MATCH_SOUND_INDEX))
        {
            case 0: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_0;
            case 1: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_1;
            case 2: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_2;
            case 3: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_3;
            case 4: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_4;
            case 5: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_5;
            case 6: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_6;
            default: return GameDefine.AudioDefine.SOUND_SFX_TileMatch_7;
        }
    }

    /// <summary>
    /// Removes the tile from the board and counts it; a power tile also clears the clearable
    /// tiles around it.
    /// </summary>
    private void ClearTileInternal(S_Tile tile, ClearedTiles cleared)
    {
        if (tile == null || tile.ClearableComponent.IsClearing)
        {
            return;
        }

        int x = tile.XInfo;
        int y = tile.YInfo;
        if (GetTile(x, y) == tile)
        {
            _tiles[x, y] = null;
        }

        AddClearedTile(cleared, tile.ColorComponent.Color, x, y);
        tile.ClearableComponent.Clear();

        if (tile.Type == GenericTileType.POWER)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    S_Tile neighbour = GetTile(x + dx, y + dy);
                    if (neighbour != null && neighbour.tileClearable)
                    {
                        ClearTileInternal(neighbour, cleared);
                    }
                }
            }
        }
    }

    private void AddClearedTile(ClearedTiles cleared, ColorType color, int x, int y)
    {
        switch (color)
        {
            case ColorType.RED:
                cleared.AddRed();
                break;
            case ColorType.GREEN:
                cleared.AddGreen();
                break;
            case ColorType.BLUE:
                cleared.AddBlue();
                break;
            case ColorType.PURPLE:
                cleared.AddPurple();
                break;
            case ColorType.YELLOW:
                cleared.AddYellow();
                break;
            default:
                return;
        }
        cleared.AddTilePosition(new TileClearInfo(color, new Vector2(x, y)));
    }

    private void RaiseTilesCleared(ClearedTiles cleared)
    {
        if (!cleared.clean && OnTilesCleared != null)
        {
            OnTilesCleared(this, cleared);
        }
    }
    #endregion

    #region Fill
    /// <summary>
    /// Refills the board after outside clears and cascades until it is still; ends with
    /// OnFillDone.
    /// </summary>
    public void DoFill()
    {
        if (!_gridStarted)
        {
            return;
        }
        StartFill(true, 0);
    }

    private void StartFill(bool waitFirst, int cascade)
    {
        if (_filling)
        {
            _fillRequested = true;
            return;
        }
        _filling = true;
        StartCoroutine(FillRoutine(waitFirst, cascade));
    }

    private IEnumerator FillRoutine(bool waitFirst, int cascade = 0)
    {
        if (waitFirst)
        {
            yield return new WaitForSeconds(_fillTimeWait);
        }

        while (true)
        {
            _fillRequested = false;
            FillStep();
            yield return new WaitUntil(TilesStill);

            if (ClearAllValidMatches(null, null, cascade) != null)
            {
                cascade++;
                yield return new WaitForSeconds(_fillTimeWait);
                continue;
            }
            if (_fillRequested || HasEmptyCell())
            {
                continue;
            }
            break;
        }

        if (!HasPossibleMove())
        {
            Reshuffle();
        }

        _filling = false;
        _idleTime = 0;
        RaiseEvent(OnFillDone);
        if (!_firstFillDone)
        {
            _firstFillDone = true;
            RaiseEvent(OnFirstFillEnd);
        }
    }

    /// <summary>
    /// In each column the tiles fall into the holes below them and new tiles, stacked above the
    /// board, drop into the cells left at the top.
    /// </summary>
    private void FillStep()
    {
        for (int x = 0; x < xDim; x++)
        {
            int emptyY = yDim - 1;
            for (int y = yDim - 1; y >= 0; y--)
            {
                S_Tile tile = _tiles[x, y];
                if (tile == null)
                {
                    continue;
                }
                if (y != emptyY)
                {
                    _tiles[x, emptyY] = tile;
                    _tiles[x, y] = null;
                    tile.MovableComponent.Move(x, emptyY, true, 0f, _dropTime, true);
                }
                emptyY--;
            }

            int newTileCount = emptyY + 1;
            for (int y = emptyY; y >= 0; y--)
            {
                SpawnTile(x, y, y - newTileCount);
            }
        }
    }

    private void SpawnTile(int x, int y, int startY)
    {
        GameObject tileObject = Instantiate(tilePrefab, GetWorldPosition(x, startY), Quaternion.identity);
        tileObject.transform.SetParent(transform, true);

        S_Tile tile = tileObject.GetComponent<S_Tile>();
        GenericTileType type = GenericTileType.NORMAL;
        ColorType color;

        if (!_boardBuilt && _boardData != null && _boardData.customGridData.CustomDataExist()
            && _boardData.customGridData.GetCustomTileData(x, y).x != -1)
        {
            TilePosition placement = _boardData.customGridData.GetCustomTileData(x, y);
            type = placement.type;
            color = placement.color;
        }
        else if (_customColorDrops.Count > 0)
        {
            color = _customColorDrops.Dequeue();
        }
        else
        {
            color = RandomColor(tile.ColorComponent, x, y, !_boardBuilt);
        }

        tile.Init(x, y, this, type);
        tile.ColorComponent.SetColor((type == GenericTileType.LIGHTNING_CRYSTAL) ? ColorType.ANY : color);
        tile.SetTileActive(_newTilesActive, _newTilesClearable);
        tile.OnTileDropEnd = OnTileDropEnd;
        if (tile.TowerObjectComponent != null)
        {
            tile.TowerObjectComponent.towerId = towerId;
        }

        _tiles[x, y] = tile;
        tile.MovableComponent.Initialize(_tiles, _fillTime, this);
        tile.MovableComponent.Move(x, y, true, 0f, _fillTime, true);
    }

    private void OnTileDropEnd(S_Tile tile)
    {
        PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tile_Move);
    }

    /// <summary>
    /// A random tile colour (the colours of the tile's sprite list); with avoidLines, one that
    /// makes no line with the tiles already in place, if there is one.
    /// </summary>
    private ColorType RandomColor(S_Tile_Colored colored, int x, int y, bool avoidLines)
    {
        List<ColorType> colors = new List<ColorType>();
        for (int i = 0; i < colored.NumColors; i++)
        {
            ColorType color = colored.colorSprites[i].color;
            if (color != ColorType.ANY && !colors.Contains(color))
            {
                colors.Add(color);
            }
        }

        if (avoidLines)
        {
            List<ColorType> safeColors = colors.FindAll(color => !MakesLine(color, x, y));
            if (safeColors.Count > 0)
            {
                colors = safeColors;
            }
        }

        return colors[_random.Next(colors.Count)];
    }

    private bool MakesLine(ColorType color, int x, int y)
    {
        return (SameColor(color, x - 1, y) && (SameColor(color, x - 2, y) || SameColor(color, x + 1, y)))
            || (SameColor(color, x + 1, y) && SameColor(color, x + 2, y))
            || (SameColor(color, x, y - 1) && (SameColor(color, x, y - 2) || SameColor(color, x, y + 1)))
            || (SameColor(color, x, y + 1) && SameColor(color, x, y + 2));
    }

    private bool SameColor(ColorType color, int x, int y)
    {
        S_Tile tile = GetTile(x, y);
        return tile != null && tile.Type != GenericTileType.LIGHTNING_CRYSTAL && tile.ColorComponent.Color == color;
    }

    private bool TilesStill()
    {
        foreach (S_Tile tile in _tiles)
        {
            if (tile != null && tile.MovableComponent.isMoving)
            {
                return false;
            }
        }
        return true;
    }

    private bool HasEmptyCell()
    {
        foreach (S_Tile tile in _tiles)
        {
            if (tile == null)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Moves and Tips
    /// <summary>
    /// Whether the board's colours allow a line or hold a power tile or crystal, whatever the
    /// tiles' flags (tutorials lock tiles on purpose).
    /// </summary>
    private bool HasPossibleMove()
    {
        return FindMove(false) != null;
    }

    /// <summary>
    /// A tile and the neighbour to swipe it with, or null; activeOnly keeps to swipeable tiles.
    /// </summary>
    private S_Tile[] FindMove(bool activeOnly)
    {
        for (int x = 0; x < xDim; x++)
        {
            for (int y = 0; y < yDim; y++)
            {
                S_Tile tile = _tiles[x, y];
                if (tile == null || (activeOnly && !tile.tileActive))
                {
                    continue;
                }

                S_Tile right = GetTile(x + 1, y);
                S_Tile below = GetTile(x, y + 1);
                if (tile.Type != GenericTileType.NORMAL)
                {
                    S_Tile neighbour = (right != null) ? right : (below != null ? below : GetTile(x - 1, y));
                    if (neighbour != null)
                    {
                        return new S_Tile[] { tile, neighbour };
                    }
                    continue;
                }

                if (SwapMakesLine(tile, right, activeOnly))
                {
                    return new S_Tile[] { tile, right };
                }
                if (SwapMakesLine(tile, below, activeOnly))
                {
                    return new S_Tile[] { tile, below };
                }
            }
        }
        return null;
    }

    private bool SwapMakesLine(S_Tile tile, S_Tile otherTile, bool activeOnly)
    {
        if (otherTile == null || otherTile.Type != GenericTileType.NORMAL || (activeOnly && !otherTile.tileActive))
        {
            return false;
        }

        // Compared on colours alone, so locked tiles count too.
        int x = tile.XInfo;
        int y = tile.YInfo;
        int otherX = otherTile.XInfo;
        int otherY = otherTile.YInfo;
        SwapInGrid(x, y, otherX, otherY);
        bool lineFormed = MakesLine(tile.ColorComponent.Color, otherX, otherY)
            || MakesLine(otherTile.ColorComponent.Color, x, y);
        SwapInGrid(x, y, otherX, otherY);
        return lineFormed;
    }

    /// <summary>
    /// New colours for the normal tiles, with no line on the board, until a move exists.
    /// </summary>
    private void Reshuffle()
    {
        for (int i = 0; i < MAX_SHUFFLE_TRIES && !HasPossibleMove(); i++)
        {
            foreach (S_Tile tile in _tiles)
            {
                if (tile != null && tile.Type == GenericTileType.NORMAL)
                {
                    tile.ColorComponent.SetColor(RandomColor(tile.ColorComponent, tile.XInfo, tile.YInfo, true));
                }
            }
        }
    }

    void Update()
    {
        if (!_firstFillDone || _filling || _swapping || _tileTipsWaitTime <= 0)
        {
            _idleTime = 0;
            return;
        }

        _idleTime += Time.deltaTime;
        if (_idleTime >= _tileTipsWaitTime)
        {
            _idleTime = 0;
            ShowTileTip();
        }
    }

    /// <summary>
    /// Slides a swipeable pair that would make a line into each other's cell and back.
    /// </summary>
    private void ShowTileTip()
    {
        S_Tile[] move = FindMove(true);
        if (move == null)
        {
            return;
        }

        move[0].MovableComponent.MoveBackAndForth(move[1].XInfo, move[1].YInfo, _failSwapTime);
        move[1].MovableComponent.MoveBackAndForth(move[0].XInfo, move[0].YInfo, _failSwapTime);
    }
    #endregion

    private void RaiseEvent(EventHandler handler)
    {
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    private void PlaySound(string clipName)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(clipName);
        }
    }
}
