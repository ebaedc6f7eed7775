/*
 * A stun projectile that reacts only to tower objects of another tower and sends units and
 * batteries to their own handlers. A unit it hits takes shotDamage and is stunned for
 * StunDuration, which the Guerriliphant sets when it spawns this projectile.
 */
using UnityEngine;

public class S_H_Guerriliphant_Support : S_UnitBullet {

	public float StunDuration;


	public override void OnTriggerEnter2D (Collider2D other) {

		S_TowerObject targetTowerObject = other.GetComponent <S_TowerObject> ();

		if (targetTowerObject != null && targetTowerObject.towerId != towerId) {

			switch (targetTowerObject.towerObjectType) {

			case TowerObjectType.UNIT:
				OnHitUnit ((S_Unit)targetTowerObject);
				break;

			case TowerObjectType.BATTERY:

				OnHitBattery ((S_BattleBattery)targetTowerObject);
				break;

			default:

				break;
			}

		}

	}

	protected override void OnHitUnit (S_Unit unit) {

		unit.TakeDamage (shotDamage, isCritical);
		// The stun is applied after the damage, on the same unit.
		unit.StunUnit (true, StunDuration);

	}

}
