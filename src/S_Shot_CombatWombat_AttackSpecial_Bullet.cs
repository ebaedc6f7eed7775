/*
 * Attack-special bullet that plays an impact sound and deals full shotDamage to a unit or battery.
 * Unlike the base handlers, it creates no impact prefab and does not destroy itself, so it stays
 * alive after hitting.
 */
using UnityEngine;

/// <summary>
/// Inherits from the S_UnitBullet, with slightly differing on-hit behaviours
/// </summary>
public class S_Shot_CombatWombat_AttackSpecial_Bullet : S_UnitBullet
{
    protected override void OnHitUnit(S_Unit unit)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Attack_Impact);
        }
        unit.TakeDamage(shotDamage, isCritical);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Attack_Impact);
        }
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
    }
}
