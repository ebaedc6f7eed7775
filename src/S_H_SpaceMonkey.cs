/*
 * Runs a hero that lobs arcing normal shots, throws two stunning projectiles as its attack special
 * and tosses a banana shield as its support. Shoot triggers the animation and fetches bullet info.
 * ShootBullet then branches on the shot id: it picks a target for the lob, starts
 * RandomTargetStun, or spawns the support object. OnShootEnd clears the flags and chains another
 * shot when CanShoot allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_SpaceMonkey : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;

    [Header("Attack Special  Settings")]
    public float attackSpecialMultiplier;
    public float attackSpecialThrowInterval;
    public float attackSpecialStunDuration;
    public float attackSpecialProjectileSpeed;

    [Header("Support Special Settings")]
    public float SupportDuration;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject SpecialAttackPrefab;
    public GameObject SupportPrefab;
    public GameObject targetingPrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    private List<int> targetNo = new List<int>();

    public override void SpecificInitializeUnit() { }
    public override void ActivateHero()
    {
        shootReady = true;
    }

    public void ShootSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Attack_Throw);
        }
    }

    public IEnumerator AttckSpecialSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Attack_PreImpact);
            yield return new WaitForSeconds(0.75f);
            Debug.Log("hit it monkey");
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Attack_Impact);
        }
    }

    public void SpprtSpecialSFX()
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Support);
        }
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
    }

    public override void ActivateSupportSpecial()
    {
        anim.Play("SupportSpecial");
    }

    /// <summary>
    /// Shot id 0 is the lob, 1 the attack special and 2 the support; other ids do nothing.
    /// </summary>
    public void ShootBullet(int shotId)
    {

        if(controllerTower == null) {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        if (shotId == 0)
        {
            PreShootInit(currentBulletInfo);
            // Targets are tried in this order: an opposing unit on the same platform id, then the
            // opposing battery for that id, then the bare opposing platform; a unit is aimed at
            // through its platform's position.
            S_TowerObject target = controllerTower.GetOpponentTowerUnitAtPlatform(unitPlatform.platformId);
            Vector3 targetpos;

            if (target != null)
                targetpos = ((S_Unit)target).unitPlatform.transform.position;
            else
            {
                target = controllerTower.GetOpponentTowerBattery(unitPlatform.platformId);
                if (target != null)
                    targetpos = target.transform.position;
                else
                    targetpos = controllerTower.GetOpponentTowerPlatform(unitPlatform.platformId).transform.position;
            }

            var bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity)
                .GetComponent<S_Shot_SpaceMonkey_Normal>();
            bullet.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
            bullet.bulletInfo = currentBulletInfo;
            bullet.bulletType = BulletType.NORMAL;
            bullet.sourcePos = transform.position;
            // The flight goes to a position fixed at this moment, so the bullet does not follow a
            // unit that moves afterwards.
            bullet.StartCoroutine(bullet.BulletDecay(10f));
            bullet.StartCoroutine(bullet.Movement(targetpos, projectileSpeed));
            GameObject targeting = Instantiate(targetingPrefab, targetpos, Quaternion.identity);
            // The bullet owns the target marker and destroys it when the bullet itself is removed.
            bullet.targetingInst = targeting;
     
        }
        else if (shotId == 1)
        {
            StartCoroutine(RandomTargetStun());
        }
        else if (shotId == 2)
        {
            Support();
        }
    }

    /// <summary>
    /// Builds exactly two target positions, then throws one projectile per position in order,
    /// waiting attackSpecialThrowInterval after each throw.
    /// </summary>
    public IEnumerator RandomTargetStun()
    {
        List<Vector3> target = new List<Vector3>();
        var enemies = controllerTower.GetOpponentTowerUnits();

        if (enemies.Length > 0)
        {
            target.Add(enemies[Random.Range(0, enemies.Length)].transform.position);
            // With two or more units, random picks repeat until two different positions are held:
            // when a new pick equals the first one, the first is dropped and the loop draws again.
            if (enemies.Length > 1)
            {
                do
                {
                    target.Add(enemies[Random.Range(0, enemies.Length)].transform.position);
                    if (target[1] == target[0])
                    {
                        target.RemoveAt(0);
                    }
                }
                while (target.Count < 2);
            }
        }

        var oppBatteries = controllerTower.GetOpponentTowerBatteries();
        // Missing targets are filled with the first opposing battery, so zero units sends both
        // throws at it and one unit sends one; this step needs at least one battery.
        switch (target.Count)
        {
            case 0:
                target.Add(oppBatteries[0].transform.position);
                target.Add(oppBatteries[0].transform.position);
                break;
            case 1:
                target.Add(oppBatteries[0].transform.position);
                break;
            default:
                break;
        }

        var directionAngle = new Vector3(0, 0, attackDirection.x);
        var directionScale = new Vector3(attackDirection.x, 1, 1);
        while (target.Count > 0)
        {
            Vector3 dir = target[0] - transShotSpawn.position;
            // The x part is multiplied by the facing, so the angle is measured in the mirrored
            // frame, and the rotation axis flips with it; e.g. dir (3, 3) facing right gives 45
            // degrees.
            float angle = Mathf.Atan2(dir.y, dir.x * attackDirection.x) * Mathf.Rad2Deg;
            dir.Normalize();
            S_H_SpaceMonkey_SpecialAttack SpecialAttack =
                Instantiate(SpecialAttackPrefab, transShotSpawn.position,
                Quaternion.AngleAxis(angle, directionAngle))
                .GetComponent<S_H_SpaceMonkey_SpecialAttack>();

            SpecialAttack.transform.localScale = Vector3.Scale(SpecialAttack.transform.localScale, directionScale);
            // The direction is normalized, so each throw flies straight at its captured position
            // at attackSpecialProjectileSpeed.
            SpecialAttack.GetComponent<Rigidbody2D>().velocity = dir * attackSpecialProjectileSpeed;

            SpecialAttack.InitializeSpecialBullet(controllerTower, _damage * attackSpecialMultiplier, BulletType.SPECIAL);
            SpecialAttack.stunDuration = attackSpecialStunDuration;
            target.RemoveAt(0);
            yield return new WaitForSeconds(attackSpecialThrowInterval);
        }
    }
    public void Support()
    {
        Vector3 pos = controllerTower.wallSpawnPoint.position;
        S_H_SpaceMonkey_Support spe =
            Instantiate(SupportPrefab, pos, Quaternion.identity)
            .GetComponent<S_H_SpaceMonkey_Support>();
        spe.transform.localScale = Vector3.Scale(spe.transform.localScale, new Vector3(attackDirection.x, 1, 1));
        spe.InitializeSpecialBullet(controllerTower, _damage, BulletType.SPECIAL);
        // DoThrow uses castPos, the hero's position, as the point the bananas start from.
        spe.castPos = transform.position;
        spe.shieldDuration = SupportDuration;
        spe.StartCoroutine(spe.DoThrow());
    }

    public IEnumerator SupportBullet(S_UnitBullet SpecialBullet, Vector3 parentPos)
    {
        var i = 0f;
        do
        {
            // Mathf.Pow(-1, towerId) puts the goal 1.5 units left of parentPos for tower 0 and
            // right of it for tower 1. The scale uses i * 5, so it reaches full size once i hits
            // 0.2, about 20 steps of 0.01 seconds in.
            SpecialBullet.transform.position = Vector3.MoveTowards(SpecialBullet.transform.position, new Vector3(parentPos.x - 1.5f * Mathf.Pow(-1, towerId), parentPos.y, parentPos.z), i * 5f);
            SpecialBullet.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, i * 5f);
            i = i + 0.01f;
            yield return new WaitForSeconds(0.01f);
        } while (i < 1);
    }

    public override void OnShootEnd(int shotId) {
        // Clears both flags, updates the cooldown and calls Shoot again at once if CanShoot holds,
        // so shots chain.
        shootReady = true;
        doingSpecial = false;
        UpdateShotCooldown();

        if (CanShoot) Shoot();
    }
}
