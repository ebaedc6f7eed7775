/// <summary>
/// Chest types: COMMON, RARE and EPIC, plus FREE and CELL.
/// </summary>
public enum ChestType
{
    COMMON,
    RARE,
    EPIC,
    FREE,
    CELL
}
