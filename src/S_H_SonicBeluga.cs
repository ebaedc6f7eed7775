/*
 * Runs a hero that fires a horizontal sonic shot, an attack special that launches a stunning
 * projectile, and a support special that raises a bullet-blocking shield at the wall spawn point.
 * Shoot starts the animation and stores the fetched bullet info. ShootBullet then spawns objects
 * by shot id, and the x sign of attackDirection mirrors every spawned object. OnShootEnd resets
 * the flags and chains the next shot. The sound coroutines play a start sound, wait 0.75 seconds
 * and then play the shared impact sound.
 */
using Firebase.Analytics;
using GameDefine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_SonicBeluga : S_Unit {
    private AudioSource _audioSource;

    [Header("Shot Settings")]
    public float projectileSpeed;

    [Header("Attack Special Settings")]
    public float attackSpecialDamageMultiplier;
    public float attackSpecialStunDuration;
    public float attackSpecialProjectileSpeed;

    [Header("Support Special Settings")]
    public float SupportDuration;
    public Vector3 supportSpecialOffset;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject Ghostbullet;
    public GameObject SpecialPrefab;
    public GameObject SupportShield;
    public GameObject SpecialAttackPrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    public override void SpecificInitializeUnit() { }
    public override void ActivateHero() {
        shootReady = true;
    }

    IEnumerator WaitingLogic() {
        yield return new WaitForSeconds(0.1f);
    }

    public override void Shoot() {

        anim.SetTrigger("Shoot");
        // The info is kept in currentBulletInfo because ShootBullet reads it later, for
        // PreShootInit and for every ghost child.
        currentBulletInfo = FetchFirstBullet(true);
        shootReady = false;
    }

    public IEnumerator ShootSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Shoot_1);
        }
        yield return new WaitForSeconds(0.75f);
        ImpactSFX();
    }

    public void ImpactSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Shoot_Impact);
        }
    }

    public IEnumerator AttackSpecialSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Skill_Attack_1);
        }
        yield return new WaitForSeconds(0.75f);
        ImpactSFX();
    }

    public override void ActivateAttackSpecial()
    {
        anim.Play("AttackSpecial");
    }

    public override void ActivateSupportSpecial()
    {
        anim.Play("SupportSpecial");
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Skill_Support_Start);
        }
    }

    /// <summary>
    /// Shot id 0 fires the normal shot, 1 the attack special and 2 the support; any other id does
    /// nothing, and so does a null controllerTower.
    /// </summary>
    public void ShootBullet(int shotId) {

        if (controllerTower == null) return;

        if (shotId == 0)
        {
            PreShootInit(currentBulletInfo);
            GameObject obj = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity);
            // Multiplying only the x scale by attackDirection.x mirrors the object for the facing,
            // e.g. direction (-1, 0) turns scale (1, 1, 1) into (-1, 1, 1).
            obj.transform.localScale = Vector3.Scale(obj.transform.localScale, new Vector3(attackDirection.x, 1, 1));
            GameObject ghost = Instantiate(Ghostbullet, transShotSpawn.position, Quaternion.identity);
            // Children are looked up as Bullet_1, Bullet_2 and so on up to the child count, so
            // each child must have that name and an S_UnitBullet, or Find or GetComponent returns
            // null.
            int bulletCounter = ghost.transform.childCount;
            for (int i = 0; i < bulletCounter; i++) {
                ghost.transform.Find("Bullet_" + (i + 1)).GetComponent<S_UnitBullet>()
                    .InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);

            }
            ghost.transform.localScale = Vector3.Scale(ghost.transform.localScale, new Vector3(attackDirection.x, 1, 1));
            // Only the ghost gets a velocity; the visual copy stays at the spawn point, and both
            // are removed after 2 seconds whether or not anything was hit.
            ghost.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;
            Destroy(ghost, 2f);
            Destroy(obj, 2f);
        }
        else if (shotId == 1)
        {
            SpecialAttack();
        }
        else if (shotId == 2)
        {
            Support();
        }
    }

    public void SpecialAttack() {
        // Mathf.Pow(-1, towerId) gives 1 for tower 0 and -1 for tower 1, so the projectile spawns
        // one unit to the right or to the left of the transform three parents up.
        Vector3 pos = this.transform.parent.parent.parent.position;
        S_H_SonicBeluga_SpecialAttack ball =
            Instantiate(SpecialPrefab,
            new Vector3(pos.x + 1 * Mathf.Pow(-1, towerId), pos.y, pos.z),
            Quaternion.identity)
            .GetComponent<S_H_SonicBeluga_SpecialAttack>();

        GameObject k = Instantiate(SpecialAttackPrefab, transShotSpawn.position, Quaternion.identity);
        k.transform.localScale = Vector3.Scale(ball.transform.localScale, new Vector3(attackDirection.x, 1, 1));
        
        ball.stunDuration = attackSpecialStunDuration;
        Destroy(k, 3.28f);

        // The damage is scaled, e.g. a _damage of 10 with a multiplier of 1.5 gives 15.
        ball.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
        ball.transform.localScale = Vector3.Scale(ball.transform.localScale, new Vector3(attackDirection.x, 1, 1));
        ball.GetComponent<Rigidbody2D>().velocity = attackDirection * attackSpecialProjectileSpeed;
        ball.StartCoroutine(ball.BulletDecay(5f));
    }

    public void Support() {
        Vector3 parentpos = this.transform.parent.parent.parent.position;
        Vector3 pos = controllerTower.wallSpawnPoint.position;
        // The offset's x follows the facing, e.g. offset (2, 1, 0) becomes (-2, 1, 0) when
        // attackDirection.x is -1.
        S_H_SonicBeluga_Support spe =
            Instantiate(SupportShield, new Vector3(pos.x, pos.y, pos.z) + Vector3.Scale(supportSpecialOffset, new Vector3(attackDirection.x, 1, 1)), Quaternion.identity)
            .GetComponent<S_H_SonicBeluga_Support>();
        spe.InitializeSpecialBullet(controllerTower, _damage, BulletType.SPECIAL);
        spe.transform.localScale = Vector3.Scale(spe.transform.localScale, new Vector3(attackDirection.x, 1, 1));

        // The timer runs on the shield's own component. After SupportDuration, destroyBullet sets
        // destroying, so the shield stops reacting to triggers while its Destroy animation plays.
        spe.StartCoroutine(destroyBullet(spe));
    }

    public IEnumerator destroyBullet(S_H_SonicBeluga_Support SpecialBullet) {
        yield return new WaitForSeconds(SupportDuration);
        SpecialBullet.destroying = true;
        SpecialBullet.GetComponent<Animator>().Play("Destroy");
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(AudioDefine.SOUND_SFX_Beluga_Skill_Support_End);
        }
    }

    public override void OnShootEnd(int shotId) {
        // Both flags are cleared and the cooldown is updated. If CanShoot already holds, the next
        // Shoot starts at once, so shots chain.
        shootReady = true;
        doingSpecial = false;
        UpdateShotCooldown();

        if (CanShoot) Shoot();
    }
}
