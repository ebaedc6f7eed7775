/*
 * Drives a hero unit whose attacks are split between animation and shot logic. Shoot starts the
 * "Shoot" animation and stores the next bullet info, and ShootBullet(shotId) does the actual
 * spawning. Shot 0 fires one straight projectile along attackDirection. Shot 1 collects opponent
 * platform, battery and unit positions and fires a timed barrage at them. Shot 2 launches a
 * support projectile at a random opponent unit. OnShootEnd restores readiness, clears doingSpecial
 * and fires again at once when CanShoot allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_Penguinator : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;
    public float powerShotProjectileSpeed;
    public float SupportProjectileSpeed;

    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;
    public float barrageTimeInterval;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject SupportPrefab;
    public GameObject attackSpecialBulletPrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    public override void SpecificInitializeUnit()
    {
    }

    public override void ActivateHero()
    {
        // Shooting only starts once the hero is activated; until then shootReady stays as
        // initialized.
        shootReady = true;
    }



    public void ShootSFX()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Shoot);
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");
        // ShootBullet(0) later reads this value through PreShootInit and InitializeBullet, so
        // Shoot must run before shot 0 fires.
        currentBulletInfo = FetchFirstBullet(true);
        shootReady = false;
    }

    public override void ActivateAttackSpecial()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Transform);

        anim.Play("AttackSpecial");
    }

    public override void ActivateSupportSpecial()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Penguin_Transform);

        anim.Play("SupportSpecial");
    }

    public IEnumerator SpawnMultipleBullet(List<Vector3> targets, float shootInterval)
    {
        S_UnitBullet bullet = null;
        // The facing sign becomes the rotation axis's z, so a left-facing unit (x = -1) rotates
        // its bullets about -Z and mirrors their tilt, while directionScale mirrors the sprite
        // itself.
        Vector3 directionAngle = new Vector3(0f, 0f, attackDirection.x);
        Vector3 directionScale = new Vector3(attackDirection.x, 1f, 1f);

        // The list is used as a queue from its front and is emptied in the process, so the
        // caller's list is consumed. Positions are fixed when collected, so the bullets aim where
        // targets were, not where they are now.
        while (targets.Count > 0)
        {
            Vector3 dir = targets[0] - transShotSpawn.position;
            // Multiplying dir.x by the facing sign makes "straight ahead" 0° for either side: a
            // target 3 ahead and 3 up gives Atan2(3, 3) = 45° whether the unit faces left or
            // right.
            float angle = Mathf.Atan2(dir.y, dir.x * attackDirection.x) * Mathf.Rad2Deg;
            dir.Normalize();

            bullet = Instantiate(attackSpecialBulletPrefab, transShotSpawn.position, Quaternion.AngleAxis(angle, directionAngle)).GetComponent<S_Shot_Penguinator>();
            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, directionScale);
            bullet.GetComponent<Rigidbody2D>().velocity = dir * powerShotProjectileSpeed;

            bullet.InitializeSpecialBullet(controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            // The decay coroutine runs on the bullet itself, so it keeps running even if this unit
            // stops its own coroutines.
            bullet.StartCoroutine(bullet.BulletDecay(5f));
            targets.RemoveAt(0);
            ShootSFX();
            // The wait follows every shot, including the last one, so a barrage of n targets lasts
            // n × shootInterval.
            yield return new WaitForSeconds(shootInterval);
        }
    }

    public void ShootBullet(int shotId)
    {
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }



        // Shot ids 0, 1 and 2 are handled; any other id does nothing past the null check.
        if (shotId == 0)
        {
            PreShootInit(currentBulletInfo);

            S_Shot_Penguinator shot = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_Penguinator>();
            shot.transform.localScale = Vector3.Scale(bulletPrefab.transform.localScale, new Vector3(attackDirection.x, 1f, 1f));
            shot.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            shot.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
            shot.StartCoroutine(shot.BulletDecay(5f));
        }
        else
        if (shotId == 1)
        {
            List<Vector3> targetPositions = new List<Vector3>();

            S_BattlePlatform[] towerPlatforms = controllerTower.GetOpponentTowerPlatforms();
            S_BattleBattery[] towerBatteries = controllerTower.GetOpponentTowerBatteries();

            // Each opponent platform adds at most one target. An available, empty platform is
            // aimed at directly, except index 2, which instead targets battery 0 when that battery
            // is active. Any other platform with a unit targets that unit. For example, an empty
            // platform 2 with an inactive battery adds nothing.
            for (int i = 0; i < towerPlatforms.Length; i++)
            {
                if (towerPlatforms[i].PlatformAvailable && !towerPlatforms[i].UnitExists)
                {
                    if (i == 2)
                    {
                        if (towerBatteries[0].BatteryActive)
                            targetPositions.Add(towerBatteries[0].transform.position);
                    }
                    else
                    {
                        targetPositions.Add(towerPlatforms[i].transform.position);
                    }
                }
                else
                {
                    // This branch also runs for unavailable platforms, which may hold no unit, so
                    // only platforms with a unit are targeted here.
                    if (towerPlatforms[i].Unit != null)
                        targetPositions.Add(towerPlatforms[i].Unit.transform.position);
                }
            }

            // The barrage runs as a coroutine on this unit, so the shots are spread out over time
            // rather than fired in one frame.
            StartCoroutine(SpawnMultipleBullet(targetPositions, barrageTimeInterval));
        }
        else
        if (shotId == 2)
        {
            Support();
        }
    }

    public override void OnShootEnd(int shotId)
    {
        // doingSpecial is cleared for every shot id, normal shots included.
        shootReady = true;
        doingSpecial = false;
        UpdateShotCooldown();
        if (CanShoot)
        {
            Shoot();
        }
    }
    public void Support()
    {
        S_Unit[] Target = controllerTower.GetOpponentTowerUnits();
        // With no opponent units the support shot is skipped entirely. Random.Range with ints
        // excludes the upper bound, so any index from 0 to Length - 1 can be chosen.
        if (Target.Length > 0)
        {
            S_Unit SupportTarget = Target[Random.Range(0, Target.Length)];

            // The support projectile starts at the unit's own position, not at transShotSpawn.
            S_H_Penguinator_Support SupportBullet = Instantiate(SupportPrefab, this.transform.position, Quaternion.identity).GetComponent<S_H_Penguinator_Support>();
            SupportBullet.bulletInfo = new BulletInfo(3);
            SupportBullet.InitializeSpecialBullet(controllerTower, _damage, BulletType.SPECIAL);
            SupportBullet.StartCoroutine(SupportBullet.Movement(SupportBullet, SupportTarget, this.attackDirection, this.SupportProjectileSpeed));

            // This decay time is far longer than the 5 s used for the other shots, which gives the
            // curving projectile time to reach its target.
            SupportBullet.StartCoroutine(SupportBullet.BulletDecay(32.8f));
        }

    }




}
