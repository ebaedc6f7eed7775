/// <summary>
/// The two currency kinds a plus button can stand for: GOLD and GEM.
/// </summary>
public enum PlusButtonType
{
    GOLD,
    GEM
}
