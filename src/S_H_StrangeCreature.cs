/*
 * Runs a hero whose animation events fire ghost bullets and a support projectile. Shoot triggers
 * the "Shoot" animation and stores bullet info. The animation then calls ShootBullet with 0 for a
 * normal ghost, 1 for the attack special ghost, or 2 to launch the support projectile through
 * Support. The newest ghost is kept in _currentGhostInstance and destroyed when either special
 * starts or the unit is stunned. OnShootEnd re-arms the unit and fires again while CanShoot holds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class S_H_StrangeCreature : S_Unit
{
    /// <summary>
    /// Holds the last ghost spawned by shot 0 or 1; each new ghost overwrites it, so only the
    /// newest one can be removed.
    /// </summary>
    GameObject _currentGhostInstance;
    AudioSource _audioSource;

    [Header("Shot Settings")]
    public float projectileSpeed;
    public float SupportSpeed;

    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;

    [Header("Support Special Settings")]
    public double supportSpecialDamageTakenMultiplier;
    public float supportSpecialDuration;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject SupportPrefab;
    public GameObject targetingPrefab;

    public override void SpecificInitializeUnit()
    {
        _audioSource = this.GetComponent<AudioSource>();
    }

    public override void ActivateHero()
    {
        this.shootReady = true;
    }

    public void ShootSFX()
    {
        if (Locator.AudioManager != null)
        {
             Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Strange_Shoot); 
        }
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");

        currentBulletInfo = this.FetchFirstBullet(true);

        shootReady = false;
    }

    public override void ActivateAttackSpecial()
    {
        // Removing the ghost before the special animation means a normal shot still in flight
        // disappears instead of landing.
        this.RemoveCurrentGhostInstance();

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Strange_Skill_Attack); 
        }

        anim.Play("AttackSpecial");
    }

    public override void ActivateSupportSpecial()
    {
        this.RemoveCurrentGhostInstance();

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Strange_Skill_Support); 
        }

        anim.Play("SupportSpecial");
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

        if (shotId == 0)
        {
            // Stored bullet info applies only to normal shots; the special ghost is initialized
            // without it.
            this.PreShootInit(this.currentBulletInfo); //只有一般攻擊需要

            S_Shot_GhostBullet_StrangeCreature shot = Instantiate(this.bulletPrefab, this.transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_GhostBullet_StrangeCreature>();
            _currentGhostInstance = shot.gameObject;
            shot.transform.localScale = Vector3.Scale(shot.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));
            // The ghost records its scale after it has been mirrored by facing.
            shot.bulletScale = shot.transform.localScale;
            shot.bulletInfo = currentBulletInfo;
            shot.bulletType = BulletType.NORMAL;
            shot.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            shot.InitializeBullet(controllerTower, _damage, this.currentBulletInfo,BulletType.NORMAL);

            shot.StartCoroutine(shot.BulletDecay(5f));
        }
        else if (shotId == 1)
        {
            S_Shot_GhostBullet_StrangeCreature shot = Instantiate(this.bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_GhostBullet_StrangeCreature>();
            _currentGhostInstance = shot.gameObject;
            shot.transform.localScale = Vector3.Scale(shot.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));
            shot.bulletScale = shot.transform.localScale;
            shot.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;
            // The special ghost has the same speed and 5 second decay as the normal one, but its
            // damage is multiplied, e.g. 50 × 2.0 gives 100.
            shot.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier,BulletType.SPECIAL);

            shot.StartCoroutine(shot.BulletDecay(5f));
        }
        else if (shotId == 2) //Support
        {
            this.Support();
        }
    }


    public void Support()
    {
        // The support projectile takes its x from the shot spawn but its y and z from the unit's
        // great-grandparent transform, so the unit must sit at least three parents deep.
        Vector3 y = this.transform.parent.parent.parent.position;
        S_H_StrangeCreature_Support shot = Instantiate(this.SupportPrefab, new Vector3(this.transShotSpawn.position.x, y.y, y.z), Quaternion.identity).GetComponent<S_H_StrangeCreature_Support>();
        shot.transform.localScale = Vector3.Scale(shot.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));
        shot.GetComponent<Rigidbody2D>().velocity = attackDirection * SupportSpeed;
        // Initialized with zero damage; its effect comes from duration and damageAmplifier, which
        // are assigned right after and read when it hits a unit. Its decay is 3 seconds instead of
        // 5.
        shot.InitializeSpecialBullet(controllerTower, 0, BulletType.SPECIAL);
        shot.StartCoroutine(shot.BulletDecay(3f));
        shot.duration = supportSpecialDuration;
        shot.damageAmplifier = supportSpecialDamageTakenMultiplier;
    }

    private void RemoveCurrentGhostInstance()
    {
        // Unity's overloaded null check also treats an already destroyed ghost as null, so a ghost
        // that has already hit and destroyed itself is skipped.
        if (this._currentGhostInstance != null)
        {
            Destroy(this._currentGhostInstance.gameObject);
        }
    }

    public override void OnShootEnd(int shotId)
    {
        this.shootReady = true;
        this.UpdateShotCooldown();
        // A normal shot (0) leaves doingSpecial untouched; only the attack special and support
        // shots clear it.
        if (shotId == 1 || shotId == 2)
            doingSpecial = false;
        if (CanShoot)
        {
            Shoot();
        }
    }

    public override void OnUnitStunned()
    {
        // Being stunned cancels any ghost still in flight.
        this.RemoveCurrentGhostInstance();
    }
}
