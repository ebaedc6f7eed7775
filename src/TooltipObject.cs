/// <summary>
/// Lists the six UI elements a tooltip can belong to.
/// </summary>
public enum TooltipObject
{
    PLAYER_EXP,
    PLAYER_GOLD,
    PLAYER_GEM,
    PLAYER_TROPHY,
    SOCIAL_BUTTON,
    LOCKED_BUTTON
}
