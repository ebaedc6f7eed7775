/*
 * A projectile that stops when it hits an enemy unit or battery and spawns actualShot where it
 * stopped. Each damage child of that shot gets this projectile's shotDamage and bulletType, and
 * then its collider is switched on. The projectile itself is not destroyed here.
 */
using UnityEngine;

public class S_H_Guerriliphant_GhostBullet : S_UnitBullet {

	public BulletType bulletType;
	public BulletInfo bulletInfo;
	public GameObject actualShot;

	//----------------------------------------------------------------------------------------------

	public void SpawnBullet () {


		GameObject tempActualShot = Instantiate (actualShot, transform.position, Quaternion.identity);

		int childrenCount = tempActualShot.transform.childCount;

		// Children are looked up by name from Damage_0 to Damage_{childCount-1}; e.g. three
		// children are expected to be named Damage_0, Damage_1 and Damage_2.
		for (int i = 0; i < childrenCount; i++) {

			tempActualShot.transform.Find ("Damage_" + i).GetComponent <S_UnitBullet> ().InitializeSpecialBullet (controllerTower, shotDamage, bulletType);
			tempActualShot.transform.Find ("Damage_" + i).GetComponent <BoxCollider2D> ().enabled = true;

		}

	}

	//--------------------------------------------------------------------------------------------------------

	protected override void OnHitUnit (S_Unit unit) {

		// The projectile is halted before the spawn, so it stays at the spot where the damage shot
		// appears.
		GetComponent <Rigidbody2D> ().velocity = Vector3.zero;
		SpawnBullet ();


	}

	//-----------------------------------------------------------------------------------------------------------

	protected override void OnHitBattery (S_BattleBattery battery) {

		GetComponent <Rigidbody2D> ().velocity = Vector3.zero;
		SpawnBullet ();


	}

	//-------------------------------------------------------------------------------------------------------------


}
