/// <summary>
/// Kinds of tower object; S_Tile_TowerObject sets TILE on itself in Awake.
/// </summary>
public enum TowerObjectType
{
    UNIT,
    BULLET,
    BATTERY,
    CONSUMABLE,
    TILE,
    CALLING_UNIT,
    CALLING_UNIT_BULLET
}
