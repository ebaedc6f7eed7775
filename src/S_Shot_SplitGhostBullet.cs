/*
 * Bullet that scales its damage by damageFactor, creates an impact and destroys itself on its
 * first unit or battery hit; for example, 40 damage at factor 0.5 deals 20.
 */
using UnityEngine;

public class S_Shot_SplitGhostBullet : S_UnitBullet
{
    public double damageFactor;

    protected override void OnHitUnit(S_Unit unit)
    {
        CreateImpact();

        unit.TakeDamage(shotDamage * damageFactor, isCritical);

        Destroy(gameObject);
        Destroy(this);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        CreateImpact();

        battery.TakeDamage(shotDamage * damageFactor, isCritical, transform.position.y);

        Destroy(gameObject);
        Destroy(this);
    }
}
