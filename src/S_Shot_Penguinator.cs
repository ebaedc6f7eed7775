/*
 * Projectile for the penguin hero, used by both its normal shot and its barrage. On hitting an
 * opposing unit or battery it plays the impact sound, applies shotDamage once, spawns the impact
 * effect and destroys itself. The two handlers differ only in the target's TakeDamage call: the
 * battery also receives the bullet's y position.
 */
using UnityEngine;

public class S_Shot_Penguinator : S_UnitBullet
{

    protected override void OnHitUnit(S_Unit unit)
    {
        Debug.Log("HIT by penguinator");

        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Impact);

        unit.TakeDamage(shotDamage, isCritical);
        CreateImpact();

        Destroy(gameObject);
        Destroy(this);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        Debug.Log("HIT by penguinator");

        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Impact);

        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        CreateImpact();

        Destroy(gameObject);
        Destroy(this);
    }
}
