/*
 * Spinning projectile of the monkey's attack special. It damages and stuns the first opposing unit
 * it touches, or damages an opposing battery, and is destroyed on that first hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_SpaceMonkey_SpecialAttack : S_UnitBullet
{

    [Header("Special Settings")]
    public float rotateSpeed;

    [Header("Special Settings (View Only)")]
    public float stunDuration;

    protected void Start()
    {
        // Rotate loops for the whole life of the object and ends only when the object is
        // destroyed.
        StartCoroutine(Rotate());
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject hitObj = other.GetComponent<S_TowerObject>();

        if (hitObj != null && hitObj.towerId != towerId)
        {
            switch (hitObj.towerObjectType)
            {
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

    protected override void OnHitUnit(S_Unit unit)
    {
        unit.TakeDamage(shotDamage, isCritical);
        unit.StunUnit(true, stunDuration);
        var impactInst = Instantiate(impactPrefab, transform.position, Quaternion.identity);
        Destroy(impactInst, 1f);
        // The hit effect lasts 1 second and the projectile is destroyed, so each projectile lands
        // at most one hit.
        Destroy(gameObject);
        Destroy(this);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        var impactInst = Instantiate(impactPrefab, transform.position, Quaternion.identity);
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Attack_Impact);
        }
        Destroy(impactInst, 1f);
        Destroy(gameObject);
        Destroy(this);
    }

    public IEnumerator Rotate()
    {
        while (true)
        {
            // The turn is scaled by Time.timeScale, so the spin stops while time is frozen; e.g.
            // rotateSpeed 5 at normal time turns 5 degrees clockwise each frame.
            transform.rotation *= Quaternion.Euler(0, 0, -rotateSpeed * Time.timeScale);
            yield return null;
        }
    }
}
