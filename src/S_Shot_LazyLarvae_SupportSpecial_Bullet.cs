/*
 * A web placed on one opposing unit. It ignores every hit, and PullUp starts a routine that lifts
 * the web and unit by pullYDistance at pullSpeed units per second and then drops them back at
 * dropSpeed. After the drop, the unit returns to its starting position, loses its immunity, takes
 * shotDamage, and the web plays SupportSpecial_End. PlaySFX plays the trap sound, waits 6.75
 * seconds and plays the drop sound.
 */
using UnityEngine;
using System.Collections;

public class S_Shot_LazyLarvae_SupportSpecial_Bullet : S_UnitBullet {

	public float stunDuration;
	public float pullYDistance;
	public float pullSpeed;
	public float dropSpeed;
	public Transform targetUnit;

	//--------------------------------------------------------

	protected override void OnHitUnit(S_Unit unit) {

	}

	//------------------------------------------------------------------------

	protected override void OnHitBattery (S_BattleBattery battery) {

	}

	protected override void OnHitBullet (S_UnitBullet bullet) {

	}

	//--------------------------------------------------------------------------

	IEnumerator PullRoutine () {


		// With no target, the web goes straight to its end animation.
		if (targetUnit == null) {
			GetComponent <Animator> ().Play ("SupportSpecial_End");
			yield break;
		}


		float originY = this.transform.position.y;
		float targetY = this.transform.position.y + pullYDistance;

		Vector3 targetEndPos = this.transform.position;

		// The unit keeps this offset from the web while both move, e.g. web at y 2 and unit at y
		// 1.5 give an offset of 0.5.
		Vector3 unitPosOffset = this.transform.position - targetUnit.position;
		Vector3 targetOriginPos = targetUnit.position;


		// Each frame adds pullSpeed * deltaTime, e.g. pullSpeed 4 and pullYDistance 2 take about
		// half a second and may overshoot by one frame's step.
		while (this.transform.position.y < targetY) {

			yield return null;

			targetEndPos.y += pullSpeed * Time.deltaTime;

			this.transform.position = targetEndPos;

			// The unit may be destroyed mid-pull, and then only the web keeps moving.
			if (targetUnit != null) {
				targetUnit.position = targetEndPos - unitPosOffset;
			}

		}

		// The drop runs until the web is below originY, so it ends up to one frame's step under
		// it.
		while (this.transform.position.y > originY) {

			yield return null;

			targetEndPos.y -= dropSpeed * Time.deltaTime;

			this.transform.position = targetEndPos;

			if (targetUnit != null) {
				targetUnit.position = targetEndPos - unitPosOffset;
			}


		}

		if (targetUnit != null) {

			// Puts the unit back at its exact starting position, removing any leftover offset from
			// the frame steps.
			targetUnit.position = targetOriginPos;

			// Clears the immunity that the larva set, then deals the damage.
			targetUnit.GetComponent <S_Unit> ().SetUnitImmunity (false);
			targetUnit.GetComponent <S_Unit> ().TakeDamage (shotDamage, isCritical);
		}

		GetComponent <Animator> ().Play ("SupportSpecial_End");

	}


	public void PullUp () {

		StartCoroutine (PullRoutine ());
	}

    public IEnumerator PlaySFX() {
        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Skill_Support_Trap);
        }

        // WaitForSeconds uses scaled time, so a slower time scale delays the drop sound.
        yield return new WaitForSeconds(6.75f);

        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Skill_Support_Drop);
        }
    }

    public void DropSFX() {
        
    }

}
