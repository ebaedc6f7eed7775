/// <summary>
/// Who controls a player; HUMAN is an alias sharing PLAYER's value 1.
/// </summary>
public enum ControlPanelType
{
    NONE,
    PLAYER,
    AI,
    ONLINE,
    HUMAN = PLAYER
}
