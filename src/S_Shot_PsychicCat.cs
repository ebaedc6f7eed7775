/*
 * Normal shot whose damage splits between a unit and the battery behind it. A unit takes reduced
 * damage while the matching opponent battery still stands. A battery takes reduced damage if this
 * same shot already hit a unit.
 */
using UnityEngine;

public class S_Shot_PsychicCat : S_UnitBullet
{
    public bool alreadyHitUnit;

    protected override void OnHitUnit(S_Unit unit)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Cat_Shoot_Impact);
        }

        // The battery is looked up by the hit unit's platform id. With shotDamage 100, the unit
        // takes 75 while that battery is intact and 100 once it is destroyed.
        S_BattleBattery battery = controllerTower.GetOpponentTowerBattery(unit.unitPlatform.platformId);
        if (!battery.BatteryStateDestroyed)
        {
            unit.TakeDamage(shotDamage * 0.75, isCritical);
            Instantiate(impactPrefab, unit.transform.position, Quaternion.identity);
        }
        else
        {
            unit.TakeDamage(shotDamage, isCritical);
            Instantiate(impactPrefab, unit.transform.position, Quaternion.identity);
        }

        alreadyHitUnit = true;
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Cat_Shoot_Impact);
        }

        // alreadyHitUnit is tracked per bullet: with shotDamage 100, a battery hit after a unit
        // hit deals 25, otherwise 100.
        if (!alreadyHitUnit)
        {
            battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        }
        else
        {
            battery.TakeDamage(shotDamage * 0.25, isCritical, transform.position.y);
        }

        Instantiate(impactPrefab, battery.transform.position, Quaternion.identity);
    }
}
