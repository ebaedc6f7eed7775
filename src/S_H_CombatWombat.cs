/*
 * Hero unit whose attacks run in two stages. Shoot, ActivateAttackSpecial and
 * ActivateSupportSpecial only start animations and sounds. ShootBullet(shotId) then creates the
 * projectile: id 0 a ghost bullet, id 1 a special bullet on an opposing battery, id 2 a support
 * wall. Shoot snapshots the first queued bullet into currentBulletInfo and clears shootReady.
 * ShootBullet consumes that snapshot and nulls it, and OnShootEnd restores readiness and fires
 * again at once when CanShoot allows.
 */
using UnityEngine;

public class S_H_CombatWombat : S_Unit {
    #region Hero Specific Fields
    /// <summary>
    /// Holds only the latest ghost. S_Shot_GhostBullet_CW enables its Animator on a hit, so a ghost
    /// that has hit is skipped by RemoveCurrentGhostInstance while its Animator stays enabled.
    /// </summary>
    private GameObject _currentGhostInstance;

    [Header("Shot Settings")]
    public float projectileSpeed;
    public float SupportDuration;

    [Header("Attack Special Settings")]
    public double attackSpecialDamageMultiplier;
    public GameObject attackSpecialBulletPrefab;

    public GameObject SupportPrefab;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    #endregion

    #region OVERRIDE METHODS
    public override void SpecificInitializeUnit() { }

    public override void ActivateHero() {
        // Activation only marks the hero ready; no shot is fired here.
        shootReady = true;
    }

    public override void Shoot() {
        // A new shot clears the previous ghost before the next one is created.
        RemoveCurrentGhostInstance();
        // Set trigger - the specific hero controls when their bullet is instantiated
        anim.SetTrigger("Shoot");

        // First bullet info defines the entire burst, and cannot be changed mid-burst
        this.currentBulletInfo = FetchFirstBullet(true);
        shootReady = false;
    }

    public void ShootSFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Shoot);
        }
    }

    public override void ActivateAttackSpecial() {
        RemoveCurrentGhostInstance();
        anim.Play("AttackSpecial");
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Offense_Target);
        }
    }

    public override void ActivateSupportSpecial() {
        anim.Play("SupportSpecial");
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Support);
        }
    }

    public void ShootBullet(int shotId) {
        if (controllerTower == null) {
            Debug.LogWarning($"controllerTower is NULL!!");
            return;
        }

        if (shotId == 0) {
            // Without a preceding Shoot the snapshot is null. InitializeBullet then leaves
            // shotDamage unchanged and isCritical false.
            PreShootInit(this.currentBulletInfo);

            GameObject tempShot = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity);
            S_Shot_GhostBullet_CW shot = tempShot.GetComponent<S_Shot_GhostBullet_CW>();
            _currentGhostInstance = shot.gameObject;

            // Set bullet direction here
            shot.transform.localScale = Vector3.Scale(shot.transform.localScale, new Vector3(attackDirection.x, 1, 1));

            shot.bulletInfo = this.currentBulletInfo;
            shot.bulletType = BulletType.NORMAL;

            // The scale x was multiplied by attackDirection.x, not its negation as in the calling
            // unit, so a direction x of -1 mirrors the ghost.
            shot.GetComponent<Rigidbody2D>().velocity = attackDirection * projectileSpeed;
            shot.InitializeBullet(this.controllerTower, _damage, this.currentBulletInfo, BulletType.NORMAL);
            // An unresolved ghost disappears after 5 seconds.
            shot.StartCoroutine(shot.BulletDecay(5f));
        }
        else if (shotId == 1) {
            // If no battery is returned, nothing spawns, but the snapshot is still cleared below.
            S_BattleBattery battery = controllerTower.GetOpponentTowerBattery(2);
            if (battery != null) {
                GameObject tempShot = Instantiate(attackSpecialBulletPrefab, battery.transform.position, Quaternion.identity);
                S_UnitBullet shot = tempShot.GetComponent<S_UnitBullet>();

                // Damage is _damage times the multiplier: 50 × 3 gives 150, never critical.
                shot.InitializeSpecialBullet(this.controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
            }
        }
        else if (shotId == 2) {
            // The wall spawns 0.14 units below the tower's wallSpawnPoint.
            Vector3 wallSpawnPoint = controllerTower.wallSpawnPoint.position - new Vector3(0f, 0.14f, 0);
            GameObject tempShot = Instantiate(SupportPrefab, new Vector3(wallSpawnPoint.x, wallSpawnPoint.y, wallSpawnPoint.z), Quaternion.identity);
            S_UnitBullet shot = tempShot.GetComponent<S_UnitBullet>();

            if (this.towerId == 1) {
                // Euler(-180, 0, -180) equals a 180° turn about the y axis, so tower 1's wall is
                // mirrored horizontally.
                shot.transform.rotation = Quaternion.Euler(-180f, 0f, -180f);
            }

            shot.InitializeSpecialBullet(this.controllerTower, _damage, BulletType.SPECIAL);
            // After SupportDuration the wall's BulletDecay override plays its destroy trigger
            // instead of destroying the object.
            shot.StartCoroutine(shot.BulletDecay(SupportDuration));
        }

        // The snapshot is cleared for every id, including 1 and 2, which never read it.
        this.currentBulletInfo = null;
    }

    public override void OnShootEnd(int shotId) {
        shootReady = true;

        UpdateShotCooldown();
        // A normal shot (id 0) leaves doingSpecial as it was, and only the two specials reset it.
        if (shotId != 0) {
            doingSpecial = false;
        }

        // Immediately shoot if able
        if (CanShoot) {
            // Chaining keeps the hero firing back to back without waiting for another trigger.
            Shoot();
        }
    }
    #endregion

    private void RemoveCurrentGhostInstance() {
        if(_currentGhostInstance != null) {
            // Only a ghost whose Animator is disabled is destroyed, and hitting re-enables it.
            if (_currentGhostInstance.GetComponent<Animator>().enabled == false) {
                Destroy(_currentGhostInstance.gameObject);
            }
        }
    }

    public override void OnUnitStunned()
    {
        RemoveCurrentGhostInstance();
    }
}
