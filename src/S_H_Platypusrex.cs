/*
 * Drives a hero unit whose shots are invisible "ghost" bullets that carry damage and motion. Shot
 * 0 spawns a visual object and a ghost bullet that holds it through visualInst. Shot 1 fires three
 * ghost bullets at special damage: one from the spawn point and two offset by attackSpecialOffset
 * on either side. Shot 2 spawns nothing: it arms the specialBullet already assigned in the
 * Inspector with stun settings and damage. Shoot stores the bullet info, ShootBullet consumes and
 * clears it, and OnShootEnd re-arms and refires.
 */
using UnityEngine;

public class S_H_Platypusrex : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;

    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;


    [Header("Special Settings")]
    public float supportSpecialDamageMultiplier;
    public float stunDuration;

    /// SUPPORT SPECIAL

    public S_Shot_PlatypusRex_Special specialBullet;
    /// <summary>
    /// The offset is mirrored on X by facing. For example, (2, 1, 0) facing left becomes (-2, 1,
    /// 0), so the side bullets start at spawn ± that vector.
    /// </summary>
    public Vector3 attackSpecialOffset;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject ghostBulletPrefab;

    public override void ActivateHero()
    {
        shootReady = true;
    }

    public override void SpecificInitializeUnit()
    {

    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");
        currentBulletInfo = FetchFirstBullet(true);
        shootReady = false;
    }

    public override void ActivateAttackSpecial()
    {
        anim.Play("AttackSpecial");

        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Skill_Offense);
    }

    public override void ActivateSupportSpecial()
    {
        anim.Play("SupportSpecial");

        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Skill_Support);
    }

    public void ShootSFX()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Shoot);
    }

    public void ShootBullet(int shotId)
    {
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        // A facing sign of -1 flips each bullet horizontally; +1 leaves its scale unchanged.
        Vector3 directionScale = new Vector3(attackDirection.x, 1f, 1f);

        if (shotId == 0)
        {
            // PreShootInit receives the info fetched in Shoot; currentBulletInfo is cleared at the
            // end, so each Shoot covers one shot.
            PreShootInit(currentBulletInfo);

            GameObject bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity);
            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));

            S_UnitBullet ghostBullet = Instantiate(ghostBulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_UnitBullet>();
            // Only the ghost gets a velocity and decay here; the visual object is handed to it
            // through visualInst.
            ghostBullet.visualInst = bullet;
            ghostBullet.transform.localScale = Vector3.Scale(ghostBullet.transform.localScale, directionScale);
            ghostBullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            // The normal shot is set up with InitializeSpecialBullet and BulletType.NORMAL, so
            // currentBulletInfo is not passed to the bullet.
            ghostBullet.InitializeSpecialBullet(controllerTower, _damage, BulletType.NORMAL);
            ghostBullet.StartCoroutine(ghostBullet.BulletDecay(5f));
        }
        else
        if (shotId == 1)
        {
            S_UnitBullet ghostBullet = Instantiate(ghostBulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_UnitBullet>();
            ghostBullet.transform.localScale = Vector3.Scale(ghostBullet.transform.localScale, directionScale);
            ghostBullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            // All three special bullets share the same damage, _damage ×
            // attackSpecialDamageMultiplier; with 40 and 1.5 each deals 60.
            ghostBullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            ghostBullet.StartCoroutine(ghostBullet.BulletDecay(5f));

            ghostBullet = Instantiate(ghostBulletPrefab, transShotSpawn.position + Vector3.Scale(attackSpecialOffset, directionScale), Quaternion.identity).GetComponent<S_UnitBullet>();
            ghostBullet.transform.localScale = Vector3.Scale(ghostBullet.transform.localScale, directionScale);
            ghostBullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            ghostBullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            ghostBullet.StartCoroutine(ghostBullet.BulletDecay(5f));

            ghostBullet = Instantiate(ghostBulletPrefab, transShotSpawn.position - Vector3.Scale(attackSpecialOffset, directionScale), Quaternion.identity).GetComponent<S_UnitBullet>();
            ghostBullet.transform.localScale = Vector3.Scale(ghostBullet.transform.localScale, directionScale);
            ghostBullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            ghostBullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            ghostBullet.StartCoroutine(ghostBullet.BulletDecay(5f));

            // One shoot sound covers all three bullets.
            if(Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Shoot);
        }
        else
        if (shotId == 2)
        {
            // Stun and damage are reapplied on every shot 2, so Inspector changes to stunDuration
            // or the multiplier take effect on the next use.
            specialBullet.stunOnContact = true;
            specialBullet.stunDuration = stunDuration;
            specialBullet.InitializeSpecialBullet(controllerTower, _damage* supportSpecialDamageMultiplier, BulletType.SPECIAL);

            if (Locator.AudioManager)
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Platypus_Shoot);



        }

        // After this, a shot 0 without a new Shoot call passes null bullet info to PreShootInit.
        currentBulletInfo = null;
    }

    public override void OnShootEnd(int shotId)
    {
        shootReady = true;
        UpdateShotCooldown();
        // doingSpecial is cleared only after the specials (ids 1 and 2), so ending a normal shot
        // leaves a special flag untouched.
        if (shotId == 1 || shotId == 2)
        {
            doingSpecial = false;
        }

        if (CanShoot)
        {
            Shoot();
        }
    }
}
