using UnityEngine;

/// <summary>
/// Makes a tile a tower object of type TILE, so consumables and calling-unit bullets that touch
/// it can clear it (only when towerId is theirs; the grid stamps its own towerId).
/// </summary>
public class S_Tile_TowerObject : S_TowerObject
{
    void Awake()
    {
        towerObjectType = TowerObjectType.TILE;
    }
}
