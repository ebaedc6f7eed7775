/// <summary>
/// Lists the three generic tile kinds a board tile can be.
/// </summary>
public enum GenericTileType
{
    NORMAL,
    POWER,
    LIGHTNING_CRYSTAL
}
