/// <summary>
/// An enum of two values: MAIN (0) and NORMAL (1).
/// </summary>
public enum BatteryRank
{
    MAIN,
    NORMAL
}
