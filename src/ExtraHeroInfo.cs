/// <summary>
/// Card flags for the detail popup plus a link back to the card prefab.
/// </summary>
public class ExtraHeroInfo
{
    public bool IsUpgradable { get; set; }
    public bool IsInUse { get; set; }
    public CollectionCardPrefab CollectionCardPrefab { get; set; }
    public CurrentCardPrefab CurrentCardPrefab { get; set; }
}
