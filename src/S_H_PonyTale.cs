/*
 * Drives a healer hero. Shot 0 fires a ghost bullet that damages its target and then flies back to
 * heal this unit, using the position, speed and caster handed over here. Shot 1 places a special
 * attack on opponent platform 2; once active, it heals this tower's units and damages opposing
 * units it touches. Shot 2 heals every other unit in the tower, and OnShootEnd then charges this
 * unit a self-damage cost. Healing is applied as negative damage through TakeDamage.
 */
using UnityEngine;

public class S_H_PonyTale : S_Unit
{
    [Header("Shot Settings")]
    public float projectileSpeed;
    public float retrieveProjectileSpeed;

    [Header("Attack Special Settings")]
    public double attackSpecialHealMultiplier;
    public double attackSpecialDamageMultiplier;

    [Header("Support Special Settings")]
    public double supportSpecialHealMultiplier;
    public double supportSpecialSelfDamageMultiplier;

    [Header("Prefabs")]
    public GameObject healEffectPrefab;
    public GameObject bulletPrefab;
    public GameObject SpecialAttackPrefab;

    [Header("Audios")]
    public AudioClip sfxNormalShot;

    public override void ActivateHero()
    {
        shootReady = true;
    }

    public override void SpecificInitializeUnit()
    {
    }

    public void ShootSFX()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PonyTale_Shoot);
    }

    public override void Shoot()
    {
        anim.SetTrigger("Shoot");
        currentBulletInfo = FetchFirstBullet(true);
        shootReady = false;
    }

    public override void ActivateAttackSpecial()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PonyTale_Skill_AttackSpecial);

        anim.Play("AttackSpecial");
    }

    public override void ActivateSupportSpecial()
    {
        if (Locator.AudioManager)
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_PonyTale_Skill_Support);

        anim.Play("SupportSpecial");
    }

    public void HealTowerUnits(double healCount, bool includeSelf)
    {
        // Units come from this unit's own tower, so the heal never reaches the opponent.
        S_Unit[] towerUnits = controllerTower.GetTowerUnits();

        foreach (S_Unit unit in towerUnits)
        {
            // Passing includeSelf = false skips only this unit; every other tower unit is still
            // healed.
            if (unit == this && !includeSelf)
                continue;

            // A heal of 30 becomes TakeDamage(-30), so it goes through the unit's normal damage
            // path.
            unit.TakeDamage(healCount * -1, false);
            // The effect is parented to the healed unit, so it follows that unit while it plays.
            Instantiate(healEffectPrefab, unit.transform.position, Quaternion.identity, unit.transform);

            if (Locator.AudioManager)
            {
                // The heal sound plays once per healed unit, so three healed units give three
                // sounds.
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Heal);
            }
        }
    }

    public void ShootBullet(int shotId)
    {
        if (controllerTower == null)
        {
            Debug.LogWarning("controllerTower is NULL!!");
            return;
        }

        Vector3 directionScale = new Vector3(attackDirection.x, 1f, 1f);

        if (shotId == 0)
        {
            PreShootInit(currentBulletInfo);

            S_Shot_PonyTale_Ghost bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_PonyTale_Ghost>();
            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, directionScale);
            bullet.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;

            bullet.InitializeBullet(controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
            // This fixes the firing position for the bullet's barrier-return path, while pony and
            // caster both point to this unit.
            bullet.ponyPos = transform.position;
            bullet.pony = this;
            bullet.retrieveProjectileSpeed = retrieveProjectileSpeed;
            bullet.caster = this;
            bullet.StartCoroutine(bullet.BulletDecay(5f));
        }
        else
        if (shotId == 1)
        {
            // The special attack always lands on the opponent's platform at index 2, whatever
            // stands there.
            Vector3 spawnPos = controllerTower.GetOpponentTowerPlatform(2).transform.position;
  
            S_H_PonyTale_SpecialAttack specialAttack = Instantiate(SpecialAttackPrefab, spawnPos, Quaternion.identity).GetComponent<S_H_PonyTale_SpecialAttack>();
            specialAttack.transform.localScale = Vector3.Scale(specialAttack.transform.localScale, directionScale);
            // Only base _damage is passed here; the special attack applies the heal and damage
            // multipliers itself when it triggers.
            specialAttack.InitializeSpecialBullet(controllerTower, _damage, BulletType.SPECIAL);
            specialAttack.caster = this;
            specialAttack.healMultiplier = attackSpecialHealMultiplier;
            specialAttack.damageMultiplier = attackSpecialDamageMultiplier;
            specialAttack.StartCoroutine(specialAttack.BulletDecay(5f));
        }
        else
        if (shotId == 2)
        {
            HealTowerUnits(_damage * supportSpecialHealMultiplier, false);
        }
    }

    public override void OnShootEnd(int shotId)
    {
        shootReady = true;
        UpdateShotCooldown();
        // Any non-normal shot ends the special state; shot 0 leaves doingSpecial as it is.
        if (shotId != 0)
        {
            doingSpecial = false;
        }

        if (shotId == 2)
        {
            // The cost comes after the heal, and the heal skipped this unit. With _damage 100 and
            // multipliers 0.5 and 0.2, each ally gains 50 and this unit then loses 20.
            TakeDamage(_damage * supportSpecialSelfDamageMultiplier, true);
        }

        if (CanShoot)
        {
            Shoot();
        }
    }

}
