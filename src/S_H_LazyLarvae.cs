/*
 * Runs a hero with three animation-driven shots. Shot 0 is a normal bullet that is destroyed on
 * contact. Shot 1 is a power shot that stays alive after hits and waits for its Accelerate call to
 * move. Shot 2 makes every opposing unit immune, stuns it and places a web bullet on it, passing
 * along the pull settings that the web's PullRoutine uses to lift and drop the unit.
 */
using UnityEngine;

public class S_H_LazyLarvae : S_Unit {

	[Header("Shot Settings")]
	public float projectileSpeed;

	//---------------------------------------------------------

	[Header("Attack Special Settings")]
	public double attackSpecialDamageMultiplier;
	public Vector3 attackSpecialBulletOffset;

	//---------------------------------------------------------

	[Header("Support Special Settings")]
	public float supportSpecialDamageMultiplier;
	public float supportSpecialStunDuration;

	/// <summary>
	/// Copied unchanged into every web bullet spawned by the support special.
	/// </summary>
	public float pullYDistance;
	public float pullSpeed;
	public float dropSpeed;

	//---------------------------------------------------------

	[Header("Prefabs")]
	public GameObject bulletPrefab;
	public GameObject supportSpecialWebPrefab;


	//---------------------------------------------------------

	//-----------------------------------------------------------------------------------

	public override void SpecificInitializeUnit () {


	}

	//------------------------------------------------------------------------------------

	public override void ActivateHero () {

		shootReady = true;
	}

	//------------------------------------------------------------------------------------

	public override void Shoot () {

		anim.SetTrigger( "Shoot" );

		currentBulletInfo = FetchFirstBullet (true);

		shootReady = false;
	}

	//------------------------------------------------------------------------------------

	public override void ActivateAttackSpecial () {

		anim.Play ("AttackSpecial");
	}

	public override void ActivateSupportSpecial () {

		anim.Play ("SupportSpecial");
	}

    public void ShootSFX()
    {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Shoot);
        }
    }

    public void TransformSFX()
    {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Transform);
        }
    }

    public void SpecialAttkSFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Skill_Offense);
        }
    }

    public void SupportStartSFX() {

    }

	//-------------------------------------------------------------------------------------------------

	//DON'T DELETE THIS, THIS IS FOR ANIMATION CALLER -> Shoot (SelectedBullet) !!
	public void ShootBullet (int shotId) {

		if (controllerTower == null) {
			Debug.LogWarning ("controllerTower is NULL!!");
			return;
		}

        // E.g. attackDirection (-1, 0) gives (-1, 1, 1) for flipping spawned objects.
        Vector3 parentScale = new Vector3(attackDirection.x, 1, 1);

		if (shotId == 0) {

			PreShootInit (currentBulletInfo);

            S_Shot_LazyLarvae_AttackSpecial_Bullet bullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent <S_Shot_LazyLarvae_AttackSpecial_Bullet> ();
            // shotType 0 turns on the impact sound in the bullet's OnHitUnit.
            bullet.shotType = shotId;
            bullet.destroyOnContact = true;

            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, parentScale);
            bullet.GetComponent <Animator> ().SetTrigger ("Normal");

            bullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			bullet.InitializeBullet (controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
			bullet.StartCoroutine (bullet.BulletDecay (5f));

		} else if (shotId == 1) {

            // The offset is mirrored by facing, e.g. (1, 0.5, 0) facing left becomes (-1, 0.5, 0)
            // from transShotSpawn.
            S_Shot_LazyLarvae_AttackSpecial_Bullet bullet = Instantiate(bulletPrefab, transShotSpawn.position + Vector3.Scale(attackSpecialBulletOffset, parentScale), Quaternion.identity).GetComponent <S_Shot_LazyLarvae_AttackSpecial_Bullet> ();
            // The power shot survives each hit, so it can damage several targets.
            bullet.destroyOnContact = false;

            bullet.GetComponent <Animator> ().Play ("PowerShot");

            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, parentScale);

            // The velocity is only stored; the bullet starts moving when its Accelerate sets the
            // Rigidbody2D to targetVelocity.
            bullet.targetVelocity = attackDirection * projectileSpeed;

			// Damage is _damage * attackSpecialDamageMultiplier, e.g. 100 * 2.0 = 200.
			bullet.InitializeSpecialBullet (controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
			bullet.StartCoroutine (bullet.BulletDecay (5f));

		} else if (shotId == 2) {

            // With no opposing units the loop does nothing and no web is spawned.
            S_Unit[] opponentUnits = controllerTower.GetOpponentTowerUnits();

            S_Shot_LazyLarvae_SupportSpecial_Bullet bullet = null;

            foreach (S_Unit unit in opponentUnits) {

                // Immunity stays on until the web's PullRoutine clears it after the drop.
                unit.SetUnitImmunity(true);
                unit.StunUnit(false, supportSpecialStunDuration);

                bullet = Instantiate(supportSpecialWebPrefab, unit.transform.position, Quaternion.identity).GetComponent<S_Shot_LazyLarvae_SupportSpecial_Bullet>();


                bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, new Vector3(attackDirection.x, 1, 1));
                bullet.stunDuration = supportSpecialStunDuration;
                bullet.pullYDistance = pullYDistance;
                bullet.pullSpeed = pullSpeed;
                bullet.dropSpeed = dropSpeed;
                // The web moves this transform during its pull and puts it back afterwards.
                bullet.targetUnit = unit.transform;

                // The web deals _damage * supportSpecialDamageMultiplier once, at the end of its
                // PullRoutine.
                bullet.InitializeSpecialBullet(controllerTower, _damage * supportSpecialDamageMultiplier, BulletType.SPECIAL);

            }
        }


        currentBulletInfo = null;
	}

	//----------------------------------------------------------------------------------------------------

	public override void OnShootEnd (int shotId) {

		shootReady = true;
		// Cleared for every shotId, so the end of a normal shot also resets it.
		doingSpecial = false;

		UpdateShotCooldown ();

		if (CanShoot)  {

			Shoot ();

		}

	}

	//-------------------------------------------------------------


}
