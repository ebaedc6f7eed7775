/*
 * Ghost projectile that splits its damage between the unit it strikes and the opponent battery on
 * that unit's platform. While that battery stands, the unit takes 75% and the battery 25%, each
 * with an impact effect; once the battery is destroyed, the unit takes all of it. A direct battery
 * hit deals full damage. Either kind of hit stops the bullet and destroys it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// S_Shot_GhostBullet_StrangeCreature : S_UnitBullet
/// </summary>
public class S_Shot_GhostBullet_StrangeCreature : S_UnitBullet {

    /// <summary>
    /// Set by the hero after the shot has been mirrored to face its direction.
    /// </summary>
    public Vector3 bulletScale;
    public BulletType bulletType;
    public BulletInfo bulletInfo;

    protected override void OnHitUnit(S_Unit unit)
    {
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        // The battery is found by the struck unit's platform id.
        S_BattleBattery battery = controllerTower.GetOpponentTowerBattery(unit.unitPlatform.platformId);
        if (!battery.BatteryStateDestroyed)
        {
                // For example, a shotDamage of 80 gives 60 to the unit and 20 to the battery, both
                // with the same critical flag.
                unit.TakeDamage(this.shotDamage * 0.75, this.isCritical);
                battery.TakeDamage(this.shotDamage * 0.25, this.isCritical, this.transform.position.y);
                Instantiate(this.impactPrefab, unit.transform.position, Quaternion.identity);
                Instantiate(this.impactPrefab, battery.transform.position, Quaternion.identity);
           
        }
        else
        {
            unit.TakeDamage(this.shotDamage, this.isCritical);
            Instantiate(this.impactPrefab, unit.transform.position, Quaternion.identity);
        }
            Destroy(this.gameObject);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;

        battery.TakeDamage(this.shotDamage, this.isCritical, this.transform.position.y);
        
        Instantiate(this.impactPrefab, battery.transform.position, Quaternion.identity);
        
        Destroy(this.gameObject);
    }
}
