/// <summary>
/// Reward kinds an event can give: gold, gems, a chest or cards.
/// </summary>
public enum EventRewardType
{
    GOLD,
    GEM,
    CHEST,
    CARD
}
