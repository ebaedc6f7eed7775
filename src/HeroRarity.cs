/// <summary>
/// Lists the three hero rarity levels, from COMMON to EPIC.
/// </summary>
public enum HeroRarity
{
    COMMON,
    RARE,
    EPIC
}
