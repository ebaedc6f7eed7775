using System;
using UnityEngine;

/// <summary>
/// One tile of the match-3 board (C_Grid). Holds its cell, its kind, the two flags the grid and
/// tutorials switch (active: can be swiped; clearable: can be matched and cleared), a one-shot
/// clear callback, and turns OnMouse input into a swipe: press on this tile, then enter a
/// neighbour.
/// </summary>
public class S_Tile : MonoBehaviour
{
    private int _x;
    private int _y;
    private GenericTileType _type;

    private S_Tile_Movable _movableComponent;
    private S_Tile_Colored _colorComponent;
    private S_Tile_Clearable _clearableComponent;
    private S_Tile_TowerObject _towerObjectComponent;

    private EventHandler _onClearCallback;

    public C_Grid controllerGrid;

    public bool tileActive = true;
    public bool tileClearable = true;

    /// <summary>
    /// Raised by S_Tile_Movable when a drop with its landing bounce ends.
    /// </summary>
    public Action<S_Tile> OnTileDropEnd;

    public int XInfo
    {
        get { return _x; }
        set { _x = value; }
    }

    public int YInfo
    {
        get { return _y; }
        set { _y = value; }
    }

    public GenericTileType Type
    {
        get { return _type; }
    }

    public S_Tile_Movable MovableComponent
    {
        get { return _movableComponent; }
    }

    public S_Tile_Colored ColorComponent
    {
        get { return _colorComponent; }
    }

    public S_Tile_Clearable ClearableComponent
    {
        get { return _clearableComponent; }
    }

    public S_Tile_TowerObject TowerObjectComponent
    {
        get { return _towerObjectComponent; }
    }

    void Awake()
    {
        _movableComponent = GetComponent<S_Tile_Movable>();
        _colorComponent = GetComponent<S_Tile_Colored>();
        _clearableComponent = GetComponent<S_Tile_Clearable>();
        _towerObjectComponent = GetComponent<S_Tile_TowerObject>();
    }

    public void Init(int x, int y, C_Grid grid, GenericTileType type)
    {
        _x = x;
        _y = y;
        controllerGrid = grid;
        SetType(type);
    }

    public void SetType(GenericTileType type)
    {
        _type = type;
    }

    public void SetTileActive(bool active, bool clearable)
    {
        tileActive = active;
        tileClearable = clearable;
    }

    /// <summary>
    /// The callback replaces any earlier one and runs once, when this tile is cleared.
    /// </summary>
    public void SetOnClearCallback(EventHandler callback)
    {
        _onClearCallback = callback;
    }

    public void InvokeOnClearCallback()
    {
        EventHandler callback = _onClearCallback;
        _onClearCallback = null;

        if (callback != null)
        {
            callback(this, EventArgs.Empty);
        }
    }

    void OnMouseDown()
    {
        if (controllerGrid != null)
        {
            controllerGrid.PressTile(this);
        }
    }

    void OnMouseEnter()
    {
        if (controllerGrid != null)
        {
            controllerGrid.EnterTile(this);
        }
    }

    void OnMouseUp()
    {
        if (controllerGrid != null)
        {
            controllerGrid.ReleaseTile();
        }
    }
}
