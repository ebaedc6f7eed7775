/*
 * Moves and resolves the support projectile fired by the penguin hero. Movement first sends it
 * along its up direction, then after 0.4 s re-aims it straight at the chosen unit. Hitting an
 * opposing unit spawns actualShot and arms each child damage collider with this projectile's
 * damage, bullet info and type. Hitting a battery damages it directly. Either hit destroys the
 * projectile. An impact sound plays 0.6 s after it spawns, whether or not it has hit anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_Penguinator_Support : S_UnitBullet
{
    public BulletInfo bulletInfo;
    public GameObject actualShot;

    private void Start()
    {
        StartCoroutine(PlayImpactSound());
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject objectHit = other.GetComponent<S_TowerObject>();

        // Objects from the same tower are ignored, so the projectile passes through its own side.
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

    public void SpawnBullet()
    {
        GameObject shotInstantiate = Instantiate(actualShot, this.transform.position, Quaternion.identity);
        shotInstantiate.transform.localScale = Vector3.Scale(shotInstantiate.transform.localScale, this.transform.localScale);
        int ChildCount = shotInstantiate.transform.childCount;
        // Every child index must match a child named "Damage_" plus that index (Damage_0,
        // Damage_1, …), because each child is looked up by name and then initialized and armed.
        for (int x = 0; x < ChildCount; x++)
        {
            shotInstantiate.transform.Find("Damage_" + x).GetComponent<S_UnitBullet>().InitializeBullet(controllerTower, shotDamage, bulletInfo, type);
            shotInstantiate.transform.Find("Damage_" + x).GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    IEnumerator PlayImpactSound()
    {
        yield return new WaitForSeconds(0.6f);

        Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Skill_Support);
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        battery.TakeDamage(shotDamage, isCritical, transform.position.y);
        CreateImpact();

        Destroy(gameObject);
        Destroy(this);
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        SpawnBullet();
        Destroy(gameObject);
    }

    public IEnumerator Movement(S_H_Penguinator_Support Support, S_Unit Target, Vector3 attackDirection, float SupportProjectileSpeed)
    {
        Vector3 directionAngle = new Vector3(0f, 0f, attackDirection.x);
        // Velocity is set from transform.up before the rotation below is applied, so the launch
        // direction is the spawn rotation's up (identity when spawned from Support).
        Support.GetComponent<Rigidbody2D>().velocity = Support.transform.up * SupportProjectileSpeed;
        Support.transform.localRotation = Quaternion.AngleAxis(90f, directionAngle);
        // After this delay the projectile turns toward the target. If the target was destroyed
        // meanwhile, the null check skips the turn and it keeps its first velocity.
        yield return new WaitForSeconds(0.4f);

        if (Target != null)
        {
            Vector3 dir = Target.transform.position - Support.transform.position;
            // As in the barrage, dir.x is multiplied by the facing sign so the angle reads the
            // same for either side, and the same sign sets the rotation axis.
            float angle = Mathf.Atan2(dir.y, dir.x * attackDirection.x) * Mathf.Rad2Deg;
            dir.Normalize();
            angle = Mathf.Atan2(dir.y, dir.x * attackDirection.x) * Mathf.Rad2Deg;

            Support.GetComponent<Rigidbody2D>().velocity = dir * SupportProjectileSpeed;
            Support.transform.rotation = Quaternion.AngleAxis(angle, directionAngle);
        }
    }

}
