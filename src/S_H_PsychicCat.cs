/*
 * Hero unit that fires three kinds of shot, chosen by shot id: a normal bullet, a delayed portal
 * projectile and an ally buff zone. Shoot takes the oldest queued bullet into currentBulletInfo
 * and triggers the animation. ShootBullet spawns the projectile and then clears currentBulletInfo.
 * OnShootEnd restores shootReady, records the cooldown time and ends any running special, then
 * chains straight into the next Shoot while bullets remain.
 */
using System.Collections;
using UnityEngine;

public class S_H_PsychicCat : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;

    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;
    public float attackSpecialProjectileSpeed;
    /// <summary>
    /// Delay in seconds between spawning the portal projectile and giving it velocity in
    /// BulletMovement.
    /// </summary>
    public float attackSpecialReadyTime;

    [Header("Support Special Settings")]
    public double supportSpecialDamageReduce;
    public float supportSpecialDuration;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject SpecialPrefab;
    public GameObject SupportPrefab;
    public GameObject BigEyePrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    public override void SpecificInitializeUnit() { }

    /// <summary>
    /// Opens shooting on spawn; firing starts at the next OnBulletAdded or OnShootEnd that finds
    /// CanShoot true.
    /// </summary>
    public override void ActivateHero()
    {
        shootReady = true;
    }

    //Sound FX
    public void ShootSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Cat_Shoot);
        }
    }

    /// <summary>
    /// Timed sequence lasting 4.75 seconds in total: the portal sound and the channel loop, then
    /// the impact sound and a stop of the loop. With no audio manager the coroutine ends at once.
    /// </summary>
    public IEnumerator AttackSpecialPortalSFX()
    {
        if(Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Portal);
            Locator.AudioManager.PlayLoopSound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Channel);
            yield return new WaitForSeconds(0.5f);
            Locator.AudioManager.PlayLoopSound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Channel);
            yield return new WaitForSeconds(4.25f);
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Impact);
            Locator.AudioManager.StopLoopSound();
        }
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");
        // Dequeues the oldest bullet so its info is held until ShootBullet consumes it; shootReady
        // stays false until OnShootEnd.
        currentBulletInfo = FetchFirstBullet(true);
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
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Cat_Skill_Support);
        }
        anim.Play("SupportSpecial");
    }

    public void ShootBullet(int shotId)
    {
        // Without a tower the method returns early, no projectile spawns and currentBulletInfo
        // keeps the fetched bullet.
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        // Mirrors spawned sprites horizontally when attackDirection.x is negative; for example, x
        // = -1 flips the scale on x.
        Vector3 flip = new Vector3(attackDirection.x, 1, 1);

        //Normal Shot
        if (shotId == 0)
        {
            // Fires the buff-hit listeners and the tower's normal-shot notification before the
            // bullet exists.
            PreShootInit(currentBulletInfo);
            GameObject bulletInst = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity);
            S_UnitBullet spawnedBullet = bulletInst.GetComponent<S_UnitBullet>();

            spawnedBullet.transform.localScale = Vector3.Scale(bulletPrefab.transform.localScale, flip);
            // Velocity scales attackDirection, so the vector's length affects bullet speed as well
            // as projectileSpeed.
            spawnedBullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;
            spawnedBullet.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);

            spawnedBullet.StartCoroutine(spawnedBullet.BulletDecay(10));
        }
        //Special Portal
        else if (shotId == 1)
        {           
            Vector3 pushBackPosition = transform.parent.parent.parent.position;
            // Spawns at the transform three levels up, offset 0.4 lower and 2 along x. Pow(-1,
            // towerId) gives +2 for tower 0 and -2 for tower 1.
            GameObject specialInst = Instantiate(SpecialPrefab, new Vector3((pushBackPosition.x + (2.0f * Mathf.Pow(-1, towerId))), pushBackPosition.y - 0.4f, pushBackPosition.z), Quaternion.identity);
            S_H_B_PsychicChat spawnedSpecialBullet = specialInst.GetComponent<S_H_B_PsychicChat>();

            spawnedSpecialBullet.transform.localScale = Vector3.Scale(spawnedSpecialBullet.transform.localScale, new Vector3(1, 1, 1));

            spawnedSpecialBullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            // Both coroutines run on the projectile, so they stop if it is destroyed;
            // BulletMovement applies velocity only after attackSpecialReadyTime.
            spawnedSpecialBullet.StartCoroutine(BulletMovement(spawnedSpecialBullet));
            spawnedSpecialBullet.StartCoroutine(spawnedSpecialBullet.DistanceRoutine(13.2f));
        }
        //Support Sepcial
        else if (shotId == 2)
        {
            // The x offset uses Pow(-1, towerId + 1), the opposite sign of the portal offset: -0.1
            // for tower 0 and +0.1 for tower 1.
            S_H_PsychicCat_Support spawnedBullet = Instantiate(SupportPrefab, new Vector3(transform.parent.parent.parent.position.x + (0.1f * Mathf.Pow(-1, towerId + 1)), transform.parent.parent.parent.position.y, transform.parent.parent.parent.position.z), Quaternion.identity).GetComponent<S_H_PsychicCat_Support>();
            spawnedBullet.InitializeSpecialBullet(controllerTower, supportSpecialDamageReduce, BulletType.SPECIAL);
            // Set after initialization; the zone passes this duration into each modifier it
            // attaches.
            spawnedBullet.duration = supportSpecialDuration;
            Instantiate(BigEyePrefab);
            spawnedBullet.StartCoroutine(spawnedBullet.BulletDecay(5));
        }

        // Cleared so that a later shot cannot reuse bullet info that has already been consumed.
        currentBulletInfo = null;
    }

    public IEnumerator BulletMovement(S_UnitBullet bullet)
    {
        yield return new WaitForSeconds(attackSpecialReadyTime);
        bullet.GetComponent<Rigidbody2D>().velocity = attackDirection * attackSpecialProjectileSpeed;
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PsychicCat_AttackSpecial_Channel);
        }
    }

    public override void OnShootEnd(int shotId)
    {
        shootReady = true;
        UpdateShotCooldown();

        // Shot ids 1 and 2 are specials, so finishing either one clears doingSpecial and lets
        // SpecialReady become true again.
        if (shotId != 0)
        {
            doingSpecial = false;
        }

        // Chaining Shoot here keeps the hero firing back to back while bullets are queued.
        if (CanShoot)
        {
            Shoot();
        }
    }
}
