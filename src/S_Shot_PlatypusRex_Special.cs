/*
 * Shot whose stun settings are written by the platypus hero before use. On a unit hit it stuns
 * first when stunOnContact is set, then deals damage. It never destroys itself, so it can strike
 * several units. Battery and bullet hits are overridden to do nothing.
 */
using UnityEngine;

public class S_Shot_PlatypusRex_Special : S_UnitBullet
{
    [Header("Shot Settings")]
    public bool stunOnContact;
    public float stunDuration;
    protected override void OnHitUnit(S_Unit unit)
    {
        if (stunOnContact)
        {
            unit.StunUnit(true, stunDuration);
        }
        unit.TakeDamage(shotDamage, isCritical);
        CreateImpact();      
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
       
    }
}
