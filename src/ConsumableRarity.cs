/// <summary>
/// Consumable rarities COMMON, RARE and EPIC; unlike ChestRarity there is no NONE.
/// </summary>
public enum ConsumableRarity
{
    COMMON,
    RARE,
    EPIC
}
