/*
 * Returning projectile fired by the healer hero. It flies as a normal bullet until it hits an
 * opposing unit or battery. It then deals shotDamage, switches to ghost mode and is moved back
 * each frame toward the caster. Arriving triggers the "ShotEnd" animation and heals the caster by
 * shotDamage. The barrier path instead returns to the stored firing position and damages the
 * caster by shotDamage. Ghost mode hides nothing until used: the ghost sprite starts hidden and is
 * shown only on the way back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_Shot_PonyTale_Ghost : S_UnitBullet
{
    [Header("Bullet Settings")]
    public SpriteRenderer ghostSpriteRenderer;
    /// <summary>
    /// Set by the hero when firing; it holds where the hero stood at that moment and is the return
    /// target for the barrier path.
    /// </summary>
    public Vector3 ponyPos;
    public S_Unit pony;

    [HideInInspector]
    public float retrieveProjectileSpeed;
    [HideInInspector]
    public S_H_PonyTale caster;

    protected override void Awake()
    {
        base.Awake();

        ghostSpriteRenderer.enabled = false;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject objectHit = other.GetComponent<S_TowerObject>();

        if (objectHit != null && objectHit.towerId != towerId)
        {
            switch (objectHit.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    OnHitUnit((S_Unit)objectHit);
                    break;
                case TowerObjectType.BATTERY:
                    OnHitBattery((S_BattleBattery)objectHit);
                    break;
                case TowerObjectType.BULLET:
                    OnHitBullet((S_UnitBullet)objectHit);
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        unit.TakeDamage(shotDamage, isCritical);
        // The return starts before ghost mode, and ghost mode disables the collider, so the bullet
        // cannot register another hit on its way back.
        StartCoroutine(MoveToHero(caster));
        GoToGhostMode();
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        StartCoroutine(MoveToHero(caster));
        GoToGhostMode();
    }

    public IEnumerator MoveToHero(S_Unit unit)
    {
        Vector3 targetPos = transform.position;

        // Only x and y are moved, but the loop ends only when the whole position, z included,
        // equals the caster's.
        while (transform.position != unit.transform.position)
        {
            // Each axis steps by speed × deltaTime, about 0.2 units per frame at speed 10 and 0.02
            // s per frame. The axes move independently, so the path bends when one axis finishes
            // first.
            targetPos.x = Mathf.MoveTowards (transform.position.x, unit.transform.position.x, retrieveProjectileSpeed * Time.deltaTime);
            targetPos.y = Mathf.MoveTowards (transform.position.y, unit.transform.position.y, retrieveProjectileSpeed * Time.deltaTime);
            transform.position = targetPos;
            yield return null;
            // This check runs after the frame wait and before the loop condition reads
            // unit.transform again. A caster destroyed in flight ends the bullet without a heal.
            if(unit == null)
            { 
                    KillSelf(); 
                    yield break; 
            }
        }

        // KillSelf only sets an animator trigger and does not destroy the object, so HealUnit
        // still runs afterward.
        KillSelf();
        HealUnit();
    }

    public void onHitHoneyCombBarrier()
    {
        StartCoroutine(MoveToHeroAlt());
        GoToGhostMode();
    }

    public IEnumerator MoveToHeroAlt()
    {
        Vector3 targetPos = transform.position;

        // Unlike MoveToHero, this loop follows a fixed point rather than a live unit, so it needs
        // no null check while moving.
        while (transform.position != ponyPos)
        {
            targetPos.x = Mathf.MoveTowards(transform.position.x, ponyPos.x, retrieveProjectileSpeed * Time.deltaTime);
            targetPos.y = Mathf.MoveTowards(transform.position.y, ponyPos.y, retrieveProjectileSpeed * Time.deltaTime);

            transform.position = targetPos;
            yield return null;
        }

        KillSelf();
        // A positive amount here damages the caster, while the heal effect prefab is still spawned
        // as the visual.
        caster.TakeDamage(shotDamage, false);
        // The effect spawns at the bullet's current position but is parented to the caster.
        Instantiate(caster.healEffectPrefab, this.transform.position, Quaternion.identity, caster.transform);
    }

    private void GoToGhostMode()
    {
        ghostSpriteRenderer.enabled = true;
        GetComponent<BoxCollider2D>().enabled = false;
        // Zeroing the physics velocity keeps the rigidbody from drifting while the coroutines set
        // the position by hand.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    private void HealUnit()
    {
        caster.TakeDamage(shotDamage * -1, false);
        Instantiate(caster.healEffectPrefab, this.transform.position, Quaternion.identity, caster.transform);

        if (Locator.AudioManager)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Heal);
        }
    }

    public void KillSelf()
    {
        // Removing the bullet is left to the "ShotEnd" animation state.
        GetComponent<Animator>().SetTrigger("ShotEnd");
    }
}
