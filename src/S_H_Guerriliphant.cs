/*
 * Runs a hero whose shots are fired by its own animations. Shoot and the two Activate methods only
 * start animations. The animation then calls ShootBullet with shotId 0 for a normal shot, 1 for
 * the attack special or 2 for the support special, and then OnShootEnd, which makes the hero ready
 * again and starts the next shot while CanShoot allows it. A normal shot's ghost bullet is kept in
 * _currentGhostInstance. A special or a stun destroys that ghost if it has not hit anything yet.
 */
using UnityEngine;

public class S_H_Guerriliphant : S_Unit {

	[Header("Shot Settings")]
	public float projectileSpeed;

	//---------------------------------------------------------

	[Header("Attack Special Settings")]
	public float attackSpecialDamageMultiplier;
	/// <summary>
	/// Goes into the DamageTakenSM added during the attack special, together with an effect object
	/// that is removed attackSpecialTankDuration seconds after the modifier's callback runs.
	/// </summary>
	public float attackSpecialTankMultiplier;
	public float attackSpecialTankDuration;
	/// <summary>
	/// The upper and lower spawn points of the attack special's three bullets; the middle bullet
	/// uses transShotSpawn.
	/// </summary>
	public Transform attackSpecialUpPos;
	public Transform attackSpecialDownPos;

	//---------------------------------------------------------

	[Header("Support Special Settings")]
	public float supportSpecialMultiplier;
	/// <summary>
	/// Copied into each support projectile, whose OnHitUnit stuns the unit it hits for this long.
	/// </summary>
	public float supportSpecialStunDuration;
	public float supportSpecialProjectileSpeed;

	//---------------------------------------------------------

	[Header("Prefabs")]
	public GameObject bulletPrefab;
	public GameObject SpecialAttackPrefab;
	public GameObject SpecialAttackEffectPrefab;
	public GameObject SupportPrefab;

    /// <summary>
    /// Only shot 0 sets this, so special bullets are never tracked or removed here.
    /// </summary>
    private GameObject _currentGhostInstance;

	//-----------------------------------------------------------------------------------

	public override void SpecificInitializeUnit () {


	}

	//------------------------------------------------------------------------------------

	public override void ActivateHero () {

		// Only marks the hero ready; firing starts when Shoot is called.
		shootReady = true;
	}

	//------------------------------------------------------------------------------------

	public override void Shoot () {

		anim.SetTrigger( "Shoot" );

		// The fetched bullet info is consumed by ShootBullet shot 0 when the animation reaches it.
		currentBulletInfo = FetchFirstBullet (true);

		shootReady = false;
	}

	//------------------------------------------------------------------------------------

	public override void ActivateAttackSpecial () {
        // A normal-shot ghost still in flight is destroyed before the special animation takes
        // over, so it never spawns its damage shot.
        RemoveCurrentGhostInstance();
		anim.Play ("AttackSpecial");

	}



	public override void ActivateSupportSpecial () {
        RemoveCurrentGhostInstance();
		anim.Play ("SupportSpecial");

	}

    /// <summary>
    /// Each sound hook plays its clip only when an AudioManager is registered; without one, nothing
    /// plays and nothing fails.
    /// </summary>
    public void SupportTransformSFX() {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Elephant_Support_Shout);
        }
    }

    public void SupportTransformEndSFX() {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Elephant_Support_Transform);
        }
    }

    public void OnStartShootSFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Elephant_Shoot1);
        }
    }

    public void OnStartAttkSpecialSFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Elephant_Skill_Attack);
        }
    }

    public void SupportShoutSFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Elephant_Skill_Support);
        }
    }

	//-------------------------------------------------------------------------------------------------

	//DON'T DELETE THIS, THIS IS FOR ANIMATION CALLER -> Shoot (SelectedBullet) !!
	public void ShootBullet (int shotId) {

		// Bullets are initialised with controllerTower, so without it nothing is spawned and no
		// shot fires.
		if (controllerTower == null) {
			Debug.LogWarning ("controllerTower is NULL!!");
			return;
		}

		// Mirrors spawned objects on x by the facing direction, e.g. attackDirection (-1, 0) gives
		// (-1, 1, 1), so sprites face left.
		Vector3 parentScale = new Vector3 (attackDirection.x, 1, 1);

		if (shotId == 0) {

			PreShootInit (currentBulletInfo);

			S_Shot_GhostBullet_Guerriliphant newBullet = Instantiate (bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent <S_Shot_GhostBullet_Guerriliphant> ();
            // Stored so that RemoveCurrentGhostInstance can find this ghost later.
            _currentGhostInstance = newBullet.gameObject;
			newBullet.transform.localScale = Vector3.Scale (newBullet.transform.localScale, parentScale);
			newBullet.bulletInfo = currentBulletInfo;

			// E.g. attackDirection (1, 0) and projectileSpeed 8 give a velocity of (8, 0).
			newBullet.GetComponent<Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			newBullet.InitializeBullet (controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
			// The coroutine runs on the bullet itself, so it ends when that bullet is destroyed,
			// not when the hero is.
			newBullet.StartCoroutine (newBullet.BulletDecay (5f));

		} else if (shotId == 1) {

            Vector3 bulletPos = transform.parent.position;

            Vector3 tankPos = new Vector3(unitPlatform.transform.position.x, unitPlatform.transform.position.y + 0.5f, unitPlatform.transform.position.z);

            // The effect appears at the platform and is handed to the modifier; the callback
            // destroys it after attackSpecialTankDuration seconds.
            GameObject specialInstance = Instantiate(SpecialAttackEffectPrefab, unitPlatform.transform.position, Quaternion.identity);

            AddStatsModifier(new DamageTakenSM(attackSpecialTankMultiplier, attackSpecialTankDuration, specialInstance, () => {
                Destroy(specialInstance, attackSpecialTankDuration);
            }));

            specialInstance.transform.localScale = Vector3.Scale(specialInstance.transform.localScale, parentScale);

            S_Shot_GhostBullet_Guerriliphant tempBullet = null;

			//First Bullet
            tempBullet = Instantiate(bulletPrefab, attackSpecialUpPos.position, Quaternion.identity).GetComponent<S_Shot_GhostBullet_Guerriliphant>();
            tempBullet.transform.localScale = Vector3.Scale(tempBullet.transform.localScale, parentScale);
			tempBullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			tempBullet.InitializeSpecialBullet (controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
			tempBullet.StartCoroutine (tempBullet.BulletDecay (5f));

		
			//Second Bullet
            tempBullet = Instantiate(bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent<S_Shot_GhostBullet_Guerriliphant>();
            tempBullet.transform.localScale = Vector3.Scale(tempBullet.transform.localScale, parentScale);
            tempBullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			tempBullet.InitializeSpecialBullet (controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
			tempBullet.StartCoroutine (tempBullet.BulletDecay (5f));


			//Third Bullet
            tempBullet = Instantiate(bulletPrefab, attackSpecialDownPos.position, Quaternion.identity).GetComponent<S_Shot_GhostBullet_Guerriliphant>();
            tempBullet.transform.localScale = Vector3.Scale(tempBullet.transform.localScale, parentScale);
            tempBullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			tempBullet.InitializeSpecialBullet (controllerTower, _damage * attackSpecialDamageMultiplier, BulletType.SPECIAL);
			tempBullet.StartCoroutine (tempBullet.BulletDecay (5f));


		} else if (shotId == 2) {

            Vector3 bulletPos = transform.parent.parent.parent.position;

			// The support projectile deals _damage * supportSpecialMultiplier, stuns for
			// supportSpecialStunDuration and flies at its own speed,
			// supportSpecialProjectileSpeed.
			S_H_Guerriliphant_Support tempBullet = Instantiate (SupportPrefab, transShotSpawn.position, Quaternion.identity).GetComponent <S_H_Guerriliphant_Support>();
			tempBullet.InitializeSpecialBullet (controllerTower, _damage * supportSpecialMultiplier, BulletType.SPECIAL);
			tempBullet.StunDuration = supportSpecialStunDuration;
			tempBullet.transform.localScale = Vector3.Scale (tempBullet.transform.localScale, new Vector3(attackDirection.x, 1, 1));
			tempBullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * supportSpecialProjectileSpeed;
			tempBullet.StartCoroutine (tempBullet.BulletDecay (5f));
		}


	}

	//----------------------------------------------------------------------------------------------------

	public override void OnShootEnd (int shotId) {

		// Runs at the end of each shot animation: readiness first, then the cooldown, then an
		// immediate follow-up Shoot if CanShoot allows one.
		shootReady = true;

		UpdateShotCooldown ();

		// Only a special's end clears doingSpecial, so the end of a normal shot leaves a special
		// that is in progress flagged.
		if (shotId != 0) {
			doingSpecial = false;
		}

		if (CanShoot)  {

			Shoot ();

		}

	}

    private void RemoveCurrentGhostInstance() {
        // The ghost's Animator is switched on in its OnHitUnit and OnHitBattery, so a disabled
        // Animator means it has not hit yet. A ghost that has hit is left to play its spawn
        // animation, and a ghost already destroyed counts as null and is skipped.
        if (_currentGhostInstance != null && _currentGhostInstance.GetComponent<Animator>().enabled == false) {
            Destroy(_currentGhostInstance.gameObject);
        }
    }

    /// <summary>
    /// A stun interrupts the hero, so a ghost still in flight is destroyed here too.
    /// </summary>
    public override void OnUnitStunned() {
        RemoveCurrentGhostInstance();
    }
}
