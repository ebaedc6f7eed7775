/// <summary>
/// Chest rarities COMMON, RARE and EPIC, plus a separate NONE value.
/// </summary>
public enum ChestRarity
{
    COMMON,
    RARE,
    EPIC,
    NONE
}
