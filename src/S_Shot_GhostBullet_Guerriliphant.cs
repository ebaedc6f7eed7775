/*
 * The Guerriliphant's ghost projectile. When it hits an enemy unit or battery, it switches on its
 * Animator, plays ReadySpawn if it carries bullet info (a normal shot) or ReadySpawn_Special if
 * not (special shots), stops, and spawns actualShot. The spawned shot copies this ghost's scale,
 * gets shotDamage and bulletType, and has its collider switched on. The Animator being on is what
 * tells the Guerriliphant's RemoveCurrentGhostInstance that this ghost has already hit.
 */
using UnityEngine;

public class S_Shot_GhostBullet_Guerriliphant : S_UnitBullet {

	public BulletType bulletType;
	public BulletInfo bulletInfo;
	public GameObject actualShot;

	//----------------------------------------------------------------------------------------------

	public void SpawnBullet () {


		// Spawned where the ghost is when it hits.
		GameObject tempActualShot = Instantiate (actualShot, transform.position, Quaternion.identity);

        //Follow parent's scale of this bullet
        tempActualShot.transform.localScale = Vector3.Scale(tempActualShot.transform.localScale, this.transform.localScale);



		// The ghost's shotDamage already holds the charge, so it is passed on as it is.
		if (bulletInfo != null) {

			tempActualShot.transform.GetComponent <S_UnitBullet> ().InitializeSpecialBullet (controllerTower, shotDamage, bulletType);

		} else {

			tempActualShot.transform.GetComponent <S_UnitBullet> ().InitializeSpecialBullet (controllerTower, shotDamage, bulletType);

		}


		// The collider is switched on only after the damage and type are set.
		tempActualShot.transform.GetComponent <BoxCollider2D> ().enabled = true;

	}

	//--------------------------------------------------------------------------------------------------------

	protected override void OnHitUnit (S_Unit unit) {

		// The Animator has to be on before Play; being on also keeps this ghost from being removed
		// by the hero.
		GetComponent <Animator> ().enabled = true;


		if (bulletInfo != null) {

			GetComponent <Animator> ().Play ("ReadySpawn");

		} else {

			GetComponent <Animator> ().Play ("ReadySpawn_Special");

		}


		// Stops the ghost so the spawned shot and the animation stay at the hit point.
		GetComponent <Rigidbody2D> ().velocity = Vector3.zero;
		SpawnBullet ();


	}

	//-----------------------------------------------------------------------------------------------------------

	protected override void OnHitBattery (S_BattleBattery battery) {

		// Same steps as a unit hit, so batteries also trigger the spawn.
		GetComponent <Animator> ().enabled = true;

		if (bulletInfo != null) {

			GetComponent <Animator> ().Play ("ReadySpawn");

		} else {

			GetComponent <Animator> ().Play ("ReadySpawn_Special");

		}

		GetComponent <Rigidbody2D> ().velocity = Vector3.zero;
		SpawnBullet ();


	}

	//-------------------------------------------------------------------------------------------------------------


}
