/// <summary>
/// ROBOMAN_HEAVY is the only kind of calling unit this enum declares.
/// </summary>
public enum CallingUnitType
{
    ROBOMAN_HEAVY
}
