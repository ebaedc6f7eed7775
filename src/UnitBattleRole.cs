/// <summary>
/// The two battle roles a unit can take: attacker or support.
/// </summary>
public enum UnitBattleRole
{
    ATTACKER,
    SUPPORT
}
