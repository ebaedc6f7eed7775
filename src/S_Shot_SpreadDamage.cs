/*
 * Bullet with separate damage factors for units and batteries. A zero factor makes it ignore that
 * target type and stay alive; otherwise it deals scaled damage and destroys itself. With
 * shotDamage 50 and batteryDamageFactor 2, a battery takes 100.
 */
using UnityEngine;

public class S_Shot_SpreadDamage : S_UnitBullet
{
    public double unitDamageFactor;
    public double batteryDamageFactor;

    protected override void OnHitUnit(S_Unit unit)
    {
        if (unitDamageFactor != 0)
        {
            unit.TakeDamage(shotDamage * unitDamageFactor, isCritical);

            Destroy(gameObject);
            Destroy(this);
        }
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        if (batteryDamageFactor != 0)
        {
            battery.TakeDamage(shotDamage * batteryDamageFactor, isCritical, transform.position.y);

            Destroy(gameObject);
            Destroy(this);
        }
    }
}
