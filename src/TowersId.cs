/// <summary>
/// Integer ids of the two towers: left is 0 and right is 1.
/// </summary>
public static class TowersId
{
    public const int TOWER_LEFT = 0;
    public const int TOWER_RIGHT = 1;
}
