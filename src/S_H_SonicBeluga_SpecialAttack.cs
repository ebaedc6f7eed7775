/*
 * Handles hits for the sonic hero's stunning projectile, reacting only to units and batteries of
 * the opposing tower.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDefine;

public class S_H_SonicBeluga_SpecialAttack : S_UnitBullet {

    public float stunDuration;

    /// <summary>
    /// Records platform ids already struck; battery ids are kept apart in damagedBatteryIdList.
    /// </summary>
    HashSet<int> damagedPlatformIdList = new HashSet<int>();
    HashSet<int> damagedBatteryIdList = new HashSet<int>();

    public override void OnTriggerEnter2D(Collider2D other) {
        S_TowerObject hitObj = other.GetComponent<S_TowerObject>();

        if (hitObj != null && hitObj.towerId != towerId) {
            switch (hitObj.towerObjectType) {
                case TowerObjectType.UNIT:
                    OnHitUnit((S_Unit)hitObj);
                    break;
                case TowerObjectType.BATTERY:
                    OnHitBattery((S_BattleBattery)hitObj);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Every entry into a unit's trigger deals damage, stuns the unit for stunDuration and spawns
    /// an impact; the platform set only records ids and does not limit repeat hits.
    /// </summary>
    protected override void OnHitUnit(S_Unit unit) {
        unit.TakeDamage(shotDamage, isCritical);
        unit.StunUnit(true, stunDuration);
        if (!damagedPlatformIdList.Contains(unit.unitPlatform.platformId)) {
            damagedPlatformIdList.Add(unit.unitPlatform.platformId);
        }
        CreateImpact(unit.transform.position);
    }

    protected override void OnHitBattery(S_BattleBattery battery) {
        // Each battery takes damage once per projectile, tracked by batteryId, while the impact
        // and the sound repeat on every contact; nothing here removes the projectile.
        if (!damagedBatteryIdList.Contains(battery.batteryId)) {
            battery.TakeDamage(shotDamage, isCritical, transform.position.y);
            damagedBatteryIdList.Add(battery.batteryId);
        }
        CreateImpact(battery.transform.position);
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Shoot_Impact);
        }
    }
}
