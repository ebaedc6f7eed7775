/*
 * Special projectile that destroys itself after covering a set horizontal distance. It applies its
 * stored damage and critical flag to any unit or battery it hits and spawns an impact at the
 * target. Battery hits also play the impact sound when an audio manager exists.
 */
using UnityEngine;
using System.Collections;

public class S_H_B_PsychicChat : S_UnitBullet
{
    public bool playedSound;

    void Start()
    {
        StartCoroutine(DistanceRoutine(13.2f));
    }

    /// <summary>
    /// Sums the absolute x movement each frame, so moving back and forth still counts toward the
    /// limit; at 0.2 per frame, 13.2 is reached after 66 frames and the object is then destroyed.
    /// </summary>
    public IEnumerator DistanceRoutine(float distance)
    {
        float lastX = transform.position.x;
        float distanceCovered = 0;

        while (true)
        {
            distanceCovered += Mathf.Abs(transform.position.x - lastX);
            lastX = transform.position.x;

            if (distanceCovered >= distance)
            {
                break;
            }

            yield return null;
        }

        Destroy(gameObject);
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        CreateImpact(unit.transform.position);
        unit.TakeDamage(shotDamage, isCritical);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Impact);
        }

        CreateImpact(battery.transform.position);
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
    }
}
