/*
 * Area attack placed by the healer hero's shot 1. When OnArrayReady is called, it enables its box
 * collider and heals every unit of the caster's tower, the caster included, by shotDamage ×
 * healMultiplier. While the collider is active, each opposing unit that enters takes shotDamage ×
 * damageMultiplier. The caster and both multipliers must be set before OnArrayReady runs.
 */
using UnityEngine;

public class S_H_PonyTale_SpecialAttack : S_UnitBullet
{
    [HideInInspector]
    public double damageMultiplier;
    [HideInInspector]
    public double healMultiplier;
    [HideInInspector]
    public S_H_PonyTale caster;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject objectHit = other.GetComponent<S_TowerObject>();

        if (objectHit != null && objectHit.towerId != towerId)
        {
            // Only units are routed to a hit handler; batteries and bullets entering the area are
            // ignored.
            switch (objectHit.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    OnHitUnit((S_Unit)objectHit);
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        // Damage is applied per trigger entry, so a unit that leaves and re-enters is hit again.
        unit.TakeDamage(shotDamage * damageMultiplier, isCritical);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
    }

    public void OnArrayReady()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        // With shotDamage 100 and healMultiplier 0.3, each unit in the caster's tower regains 30.
        caster.HealTowerUnits(shotDamage * healMultiplier, true);
    }
}
