/// <summary>
/// An enum of two values: NORMAL (0) and SPECIAL (1).
/// </summary>
public enum BulletType
{
    NORMAL,
    SPECIAL
}
