/*
 * The Lazy Larvae projectile for both the normal shot and the power shot. It damages units and
 * batteries, spawns an impact and destroys itself only when destroyOnContact is set. Accelerate
 * moves it at the stored targetVelocity.
 */
using UnityEngine;

public class S_Shot_LazyLarvae_AttackSpecial_Bullet : S_UnitBullet {

	public bool destroyOnContact;
	[HideInInspector]public Vector3 targetVelocity;

	public bool bulletIsDecay;

    public int shotType; //0 None -> 1 Special -> 2 Support

    //------------------------------------------------------------------------

    protected override void OnHitUnit(S_Unit unit) {

        // On a unit, the impact sound plays only for shotType 0, while a battery hit always plays
        // it.
        if (shotType == 0 && Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Impact);
        }

		unit.TakeDamage (shotDamage, isCritical);
		CreateImpact (unit.transform.position);

		if (destroyOnContact) {
			Destroy (this.gameObject);
			Destroy (this);
		}

	}

	//------------------------------------------------------------------------

	protected override void OnHitBattery (S_BattleBattery battery) {

        if (Locator.AudioManager != null) {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Larva_Impact);
        }

		// The battery also receives the bullet's y position at the moment of the hit.
		battery.TakeDamage (shotDamage, isCritical, transform.position.y);
		CreateImpact (battery.transform.position);

		// Set only on a battery hit.
		bulletIsDecay = true;

		if (destroyOnContact) {
			Destroy (this.gameObject);
			Destroy (this);
		}

	}

	/// <summary>
	/// Sets the Rigidbody2D velocity to targetVelocity, which the larva fills for its power shot.
	/// </summary>
	public void Accelerate () {

		GetComponent <Rigidbody2D> ().velocity = targetVelocity;
		
	}


}
