/*
 * Runs a hero whose animation-driven shots mix damage and healing. ShootBullet fills the shared
 * healAmount first and then calls HealHP or SupportHealHP, which spawn a short-lived heal object
 * carrying that amount. Shot 0 fires a normal bullet plus a small heal, shot 1 heals by
 * attackHealMultiple, and shot 2 spawns a taller heal using supportHealMultiple. OnShootEnd clears
 * the special flag, restarts the cooldown and chains the next Shoot.
 */
using UnityEngine;

public class S_H_HappyHorsie : S_Unit {

	[Header("Shot Settings")]
	public float projectileSpeed;

	//---------------------------------------------------------

	[Header("Attack Special Settings")]
	public Vector3 attackSpecialBulletOffset;

	//---------------------------------------------------------

	[Header("Prefabs")]
	public GameObject bulletPrefab;
	public GameObject HealPrefab;

	//---------------------------------------------------------

	[Header("Audios")]
	public AudioClip sfxNormalShot;

    //------------------------------------------------------

    [Header("Heal Setting")]
    public double attackHealMultiple;
    public double supportHealMultiple;
    /// <summary>
    /// Set by ShootBullet just before HealHP or SupportHealHP reads it. If a shot 0 has no bullet
    /// info, the value from the previous shot is used again.
    /// </summary>
    private double healAmount;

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

		// Consumed and then cleared by ShootBullet.
		currentBulletInfo = FetchFirstBullet (true);

		shootReady = false;
	}

	//------------------------------------------------------------------------------------

	public override void ActivateAttackSpecial () {

		anim.Play ("AttackSpecial");

        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Horsie_Skill_Offense);
        }

	}

	public override void ActivateSupportSpecial () {

		anim.Play ("SupportSpecial");

        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Horsie_Skill_Support);
        }

	}

    public void ShootSFX()
    {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Horsie_Shoot);
        }
    }
	//-------------------------------------------------------------------------------------------------

	//DON'T DELETE THIS, THIS IS FOR ANIMATION CALLER -> Shoot (SelectedBullet) !!
	public void ShootBullet (int shotId) {

		if (controllerTower == null) {
			Debug.LogWarning ("controllerTower is NULL!!");
			return;
		}

		if (shotId == 0) {

			PreShootInit (currentBulletInfo);

			S_UnitBullet bullet = Instantiate (bulletPrefab, transShotSpawn.position, Quaternion.identity).GetComponent <S_UnitBullet> ();

            // Scales from the prefab's scale rather than the instance's, flipped on x by facing,
            // e.g. prefab (1, 1, 1) facing left gives (-1, 1, 1).
            bullet.transform.localScale = Vector3.Scale(bulletPrefab.transform.localScale, new Vector3(attackDirection.x, 1, 1));

            bullet.GetComponent <Rigidbody2D> ().velocity = attackDirection * projectileSpeed;

			// With no bullet info, the bullet is left uninitialised and healAmount is not updated,
			// but HealHP still runs.
			if (currentBulletInfo != null) {
				bullet.InitializeBullet (controllerTower, _damage, currentBulletInfo, BulletType.NORMAL);
                // Half of the charged damage, e.g. _damage 100 and a GetBulletFinalDamage result
                // of 1.2 give 100 * 1.2 * 0.5 = 60.
                healAmount = (_damage * G_FormulaOne.GetBulletFinalDamage((int)currentBulletInfo.chargeCount)) * 0.5;
			}

			// The normal shot heals without the heal sound; shot 1 passes true to play it.
			HealHP (false);

			bullet.StartCoroutine (bullet.BulletDecay (5f));

		} else if (shotId == 1) {
            
            // E.g. _damage 100 and attackHealMultiple 0.3 give a heal of 30.
            healAmount = _damage * attackHealMultiple;
            HealHP(true);

		} else if (shotId == 2) {

            healAmount = _damage * supportHealMultiple;
            SupportHealHP();
		}


        // Cleared after every shotId, so a later shot never reuses old bullet info; Shoot fetches
        // fresh info.
        currentBulletInfo = null;
	}

	//----------------------------------------------------------------------------------------------------

	public override void OnShootEnd (int shotId) {

		shootReady = true;
		// Cleared for every shotId, including the normal shot 0.
		doingSpecial = false;

		UpdateShotCooldown ();

		if (CanShoot)  {

			Shoot ();

		}

	}

	//-------------------------------------------------------------

	public void HealHP (bool playSound) {



		// Mathf.Pow(-1, towerId + 1) gives -1 for towerId 0 and +1 for towerId 1, so the heal
		// object appears one unit left or right of the spawn point.
		S_UnitBullet healBullet = Instantiate (HealPrefab, new Vector3 (transShotSpawn.position.x + Mathf.Pow (-1,(towerId + 1)), transShotSpawn.position.y, transShotSpawn.position.z), Quaternion.identity).GetComponent <S_UnitBullet> ();

        // Twice as wide as the prefab; SupportHealHP also makes it four times taller.
        healBullet.transform.localScale = Vector3.Scale(HealPrefab.transform.localScale, new Vector3(2, 1, 1));

		healBullet.InitializeSpecialBullet (controllerTower, healAmount, BulletType.SPECIAL);

        if (playSound && Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Heal);
        }

		// The heal object lasts only 0.2 seconds, so it can reach only units near it at spawn
		// time.
		healBullet.StartCoroutine (healBullet.BulletDecay (0.2f));


	}

	//-------------------------------------------------------------

	public void SupportHealHP () {



		// Same placement as HealHP; only the scale differs, and the sound always plays.
		S_UnitBullet healBullet = Instantiate (HealPrefab, new Vector3 (transShotSpawn.position.x + Mathf.Pow (-1,(towerId + 1)), transShotSpawn.position.y, transShotSpawn.position.z), Quaternion.identity).GetComponent <S_UnitBullet> ();

        healBullet.transform.localScale = Vector3.Scale(HealPrefab.transform.localScale, new Vector3(2, 4, 1));

		healBullet.InitializeSpecialBullet (controllerTower, healAmount, BulletType.SPECIAL);

        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Heal);
        }

		healBullet.StartCoroutine (healBullet.BulletDecay (0.2f));


	}



}
