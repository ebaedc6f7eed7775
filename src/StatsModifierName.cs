/// <summary>
/// Names the two stats a modifier can change: damage taken and skill gain.
/// </summary>
public enum StatsModifierName
{
    DAMAGE_TAKEN,
    SKILL_GAIN
}
