/*
 * Drives a hero that fires one normal projectile on each ShootBullet animation event, using the
 * stored bullet info, and plays the normal-attack sound. Specials only start their animation and
 * sound here. The support animation calls SpawnStunrels, which places a stunrel on every
 * non-immune opponent unit. OnShootEnd re-arms the unit, clears doingSpecial, refreshes the
 * cooldown and fires again while CanShoot holds.
 */
using UnityEngine;

/// <summary>
/// S_H_TikTok : S_Unit
/// </summary>
public class S_H_TikTok : S_Unit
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
        this.shootReady = true;
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");

        // Held until ShootBullet consumes it and clears it.
        currentBulletInfo = this.FetchFirstBullet(true);

        shootReady = false;
    }

    public override void ActivateAttackSpecial()
    {
        anim.Play("AttackSpecial");
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Offense);
        }
    }

    public override void ActivateSupportSpecial()
    {
        anim.Play("SupportSpecial");
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Skill_Support_Squirrels);
        }
    }

    //called inside animation
    public void SpawnStunrels()
    {
        S_Unit[] opponentUnits = controllerTower.GetOpponentTowerUnits();
        S_Shot_Squarrel_Stunrel stunrelBullet = null;

        foreach (S_Unit indUnit in opponentUnits)
        {
            if (!indUnit.Immune)
            {
                // The spawn point is offset by stunrelOffset mirrored by facing x, and the
                // S_Shot_Squarrel_Stunrel component is found on the "Stunrel_Main" child.
                stunrelBullet = (Instantiate(stunrelHorizontalPrefab,
                                             indUnit.transform.position + stunrelOffset * attackDirection.x,
                                             Quaternion.identity).transform.Find("Stunrel_Main")).GetComponent<S_Shot_Squarrel_Stunrel>();

                // The root gets the child's scale with x flipped when attacking leftward.
                stunrelBullet.transform.parent.localScale = Vector3.Scale(stunrelBullet.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));

                stunrelBullet.stunDuration = stunrelStunDuration;

                // Damage equals base damage × supportSpecialDamageMultiplier, e.g. 40 × 1.5 gives
                // 60.
                stunrelBullet.InitializeSpecialBullet(controllerTower, _damage * supportSpecialDamageMultiplier,BulletType.SPECIAL);
            }
        }
    }

    /// <summary>
    /// Shoots the bullet. Called inside animation.
    /// </summary>
    public void ShootBullet(int shotId)
    {
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        Vector3 scale = new Vector3(attackDirection.x, 1f, 1f);

        // shotId is never checked, so every animation event fires this same normal shot.
        this.PreShootInit(currentBulletInfo);

        S_UnitBullet bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_UnitBullet>();

        bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, scale);

        bullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

        bullet.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);

        // A shot that hits nothing is removed by its 5 second decay coroutine.
        bullet.StartCoroutine(bullet.BulletDecay(5f));

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Normal_Attack);
        }

        // Cleared so that the next Shoot must fetch fresh bullet info.
        currentBulletInfo = null;
    }

    public override void OnShootEnd(int shotId)
    {
        this.shootReady = true;
        ///由于Special沒有特別的obj可以存, dospecial 就改在這邊做關閉
        doingSpecial = false;
        this.UpdateShotCooldown();
        // The cooldown is refreshed first, so a passing check chains straight into the next shot.
        if (CanShoot)
        {
            Shoot();
        }
    }
}
