/// <summary>
/// The two currency kinds a reward can be given in: GOLD and GEM.
/// </summary>
public enum RewardType
{
    GOLD,
    GEM
}
