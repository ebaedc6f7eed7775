/*
 * Drives a hero unit whose animation events decide what it fires. Shoot starts the "Shoot"
 * animation and stores a bullet info. The animation then calls ShootBullet: shot 0 fires one
 * normal projectile and shot 1 fires a three-way power shot. OnShootEnd re-arms the unit and fires
 * again while CanShoot holds. The support special plays an animation that calls SpawnStunrels,
 * which drops a stunrel on each non-immune opponent unit. currentBulletInfo is the state shared
 * between Shoot and ShootBullet, and it is cleared once a shot is spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// S_H_Squarrel : S_Unit
/// </summary>
public class S_H_Squarrel : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;
    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;
    public float powerShotProjectileSpeed;
    public float powerShootSplitAngle;
    public float powerShootSplitDistance;
    [Header("Support Special Settings")]
    public float supportSpecialDamageMultiplier;
    public float stunrelStunDuration;
    public Vector3 stunrelOffset;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject stunrelHorizontalPrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    public override void SpecificInitializeUnit()
    {

    }

    public override void ActivateHero()
    {
        // Arming shootReady lets the firing cycle begin; Shoot clears it and OnShootEnd sets it
        // again.
        this.shootReady = true;
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");

        // Kept until the animation event reaches ShootBullet, which hands it to the normal
        // projectile and then clears it.
        currentBulletInfo = this.FetchFirstBullet(true);

        // Blocks another Shoot until the animation reports back through OnShootEnd.
        shootReady = false;
    }


    public override void ActivateAttackSpecial()
    {
        anim.Play("AttackSpecial");
    }

    public override void ActivateSupportSpecial()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Support_Squirrels);
        }
        anim.Play("SupportSpecial");
    }

    /// <summary>
    /// Coroutine that plays the offense sound, then the impact sound 0.75 seconds later; without an
    /// audio manager it plays nothing and ends at once.
    /// </summary>
    public IEnumerator ShootSpecialSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Offense);

            yield return new WaitForSeconds(0.75f);

            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Attack_Impact);
        }
    }

    public void ShootSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Normal_Attack);
        }
    }


    //called inside animation
    public void SpawnStunrels()
    {
        // Every opponent unit is visited and immune ones are skipped, so with no targetable units
        // nothing spawns.
        S_Unit[] opponentUnits = controllerTower.GetOpponentTowerUnits();
        S_Shot_Squarrel_Stunrel stunrelBullet = null;

        foreach (S_Unit indUnit in opponentUnits)
        {
            if (!indUnit.Immune)
            {
                // The offset is mirrored by facing: with stunrelOffset (1,0,0) and
                // attackDirection.x of -1, the stunrel spawns one unit to the left of its target.
                // The damaging component sits on the "Stunrel_Main" child, not on the prefab root.
                stunrelBullet = (Instantiate(stunrelHorizontalPrefab,
                                             indUnit.transform.position + stunrelOffset * attackDirection.x,
                                             Quaternion.identity).transform.Find("Stunrel_Main")).GetComponent<S_Shot_Squarrel_Stunrel>();

                // The root takes the child's scale with x multiplied by the facing sign, so the
                // whole prefab flips when attacking leftward.
                stunrelBullet.transform.parent.localScale = Vector3.Scale(stunrelBullet.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));

                stunrelBullet.stunDuration = stunrelStunDuration;

                // Damage is scaled by the support multiplier, e.g. 40 base damage × 1.5 gives 60.
                stunrelBullet.InitializeSpecialBullet(controllerTower, _damage * supportSpecialDamageMultiplier,BulletType.SPECIAL);
            }
        }
    }

    /// <summary>
    /// Shoots the bullet. Called inside animation.
    /// </summary>
    public void ShootBullet(int shotId)
    {
        // Animation events can arrive when the unit has no tower; return before anything is
        // spawned.
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        Vector3 scale = new Vector3(attackDirection.x, 1f, 1f);

        if (shotId == 0)
        {
            // Only the normal shot consumes the stored bullet info; the power shot branch
            // initializes its bullets without it.
            this.PreShootInit(currentBulletInfo);

            S_Shot_Squarrel_Stunrel bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_Squarrel_Stunrel>();
            //play animation
            bullet.GetComponent<Animator> ().Play ("NormalShot");

            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, scale);

            bullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            bullet.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);

            // A projectile that hits nothing is removed by its own 5 second decay coroutine.
            bullet.StartCoroutine(bullet.BulletDecay(5f));
        }
        else if (shotId == 1)
        {
            // Aim angle in degrees: a direction of (1,0) gives 0 and (-1,0) gives 180.
            float angle = Mathf.Atan2(attackDirection.y, attackDirection.x) * Mathf.Rad2Deg;

            Vector3 tempAttackDirection = attackDirection;

            // The rotation axis is +z or -z by facing sign, so the split angle offsets turn in
            // mirrored directions for left- and right-facing shots.
            Vector3 scaleRotation = new Vector3(0f, 0f, attackDirection.x);

            S_Shot_Squarrel_Stunrel bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.AngleAxis(angle, scaleRotation)).GetComponent<S_Shot_Squarrel_Stunrel>();
            // A shotType of 1 mutes the impact sound in S_Shot_Squarrel_Stunrel, which plays it
            // only for type 0.
            bullet.shotType = shotId;
            //play animation
            bullet.GetComponent<Animator> ().Play ("PowerShot");

            bullet.GetComponent<Rigidbody2D>().velocity = tempAttackDirection * powerShotProjectileSpeed;

            bullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier,BulletType.SPECIAL);

            bullet.StartCoroutine(bullet.BulletDecay(5f));

            // The side bullets keep attackDirection's x and replace y with the split distance
            // before normalizing. Facing (1,0) with a distance of 0.5 gives (1,0.5)/1.118 ≈
            // (0.894,0.447), and the third bullet uses y = -0.5.
            tempAttackDirection.y = powerShootSplitDistance;
            tempAttackDirection.Normalize();

            bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.AngleAxis(angle + powerShootSplitAngle, scaleRotation)).GetComponent<S_Shot_Squarrel_Stunrel>();
            bullet.shotType = shotId;
            //play animation
            bullet.GetComponent<Animator> ().Play ("PowerShot");

            bullet.GetComponent<Rigidbody2D>().velocity = tempAttackDirection * powerShotProjectileSpeed;
            
            bullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);

            bullet.StartCoroutine(bullet.BulletDecay(5f));

            tempAttackDirection.y = powerShootSplitDistance * -1f;
            tempAttackDirection.Normalize();

            bullet = Instantiate(bulletPrefab, 
                                 transShotSpawn.position, 
                                 Quaternion.AngleAxis(angle + (powerShootSplitAngle * (-1f)), 
                                 scaleRotation)).GetComponent<S_Shot_Squarrel_Stunrel>();

             bullet.shotType = shotId;
             //play animation
            bullet.GetComponent<Animator> ().Play ("PowerShot");

            bullet.GetComponent<Rigidbody2D>().velocity = tempAttackDirection * powerShotProjectileSpeed;
            bullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);

            bullet.StartCoroutine(bullet.BulletDecay(5f));
        }
        // Cleared after either shot type, so the next Shoot must fetch fresh bullet info.
        currentBulletInfo = null;
    }

    public override void OnShootEnd(int shotId)
    {
        this.shootReady = true;
        ///由于Special沒有特別的obj可以存, dospecial 就改在這邊做關閉
        doingSpecial = false;
        // Runs after re-arming so that CanShoot sees the refreshed cooldown; when the check
        // passes, the next shot starts at once and shots chain without outside calls.
        this.UpdateShotCooldown();
        if (CanShoot)
            Shoot();
    }

}
