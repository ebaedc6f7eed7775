/*
 * Ooglys statue effect: InitializeConsumableObject mirrors it by the tower's direction.x and plays
 * the statue sound. Each of its own tower's tiles that it touches is cleared. OnDropDone then
 * refills the grid of the first cleared tile and plays the impact sound.
 */
using UnityEngine;

// Ooglys Actual Obj
public class S_ConObj_OoglyStatue : S_Consumable
{
    private C_Grid _controllerGrid;

    public override void InitializeConsumableObject(params object[] args)
    {
        Vector3 flipRotation = new Vector3(controllerTower.direction.x, 1, 1);
        transform.localScale = Vector3.Scale(transform.localScale, flipRotation);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_OoglyStatue);
        }
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        
    }
    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        
    }
    protected override void OnHitUnit(S_Unit unit)
    {
        
    }

    protected override void OnHitTile(S_Tile_TowerObject tile)
    {
        if (tile.towerId == towerId)
        {
            // The tile's grid and its X and Y info locate the cell to clear.
            S_Tile normalTile = tile.GetComponent<S_Tile>();
            normalTile.controllerGrid.ClearTile(normalTile.XInfo, normalTile.YInfo);
            // Only the first tile's grid is remembered; OnDropDone fills nothing if no own tile
            // was hit.
            if (_controllerGrid == null)
            {
                _controllerGrid = normalTile.controllerGrid;
            }
        }
    }

    public void OnDropDone()
    {
        if (_controllerGrid != null)
        {
            _controllerGrid.DoFill();
        }

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_OoglyStatue_Impact);
        }
    }
}
