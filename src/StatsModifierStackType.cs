/// <summary>
/// Whether a new modifier replaces an earlier one or adds to it.
/// </summary>
public enum StatsModifierStackType
{
    REPLACE,
    ADDITIVE
}
