/*
 * A heal projectile that reacts only to units of its own tower (equal towerId) and ignores
 * everything else. It heals by passing its damage as a negative value, spawns an impact at the
 * unit's platform and plays the heal sound if an AudioManager exists.
 */
using UnityEngine;

public class S_H_H_HappyHorsie : S_UnitBullet {

	public override void OnTriggerEnter2D (Collider2D other) {

		S_TowerObject targetTowerObject = other.GetComponent <S_TowerObject> ();

		// The towerId test is the reverse of damaging bullets, so enemies pass through untouched.
		if (targetTowerObject != null && targetTowerObject.towerId == towerId) {

            TowerObjectType towerObjectType = targetTowerObject.towerObjectType;

            switch (towerObjectType) {

                case TowerObjectType.UNIT:
                    OnHitUnit((S_Unit)targetTowerObject);
                    break;
                
                default:

                    break;
            }

            

		}


	}

    protected override void OnHitUnit (S_Unit unit) {

        // shotDamage is negated, e.g. 40 becomes -40.
        unit.TakeDamage(shotDamage * -1, false);
        
        Instantiate (impactPrefab, unit.unitPlatform.transform.position, Quaternion.identity);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Heal);
        }

    }
}
