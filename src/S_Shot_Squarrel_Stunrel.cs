/*
 * Projectile used by the Squarrel and TikTok heroes for normal, power and stunrel shots. It deals
 * shotDamage to the unit or battery it hits, spawns an impact and then destroys itself. The impact
 * sound plays only when shotType is 0; Squarrel's power shots set it to 1.
 */
using UnityEngine;
/// <summary>
/// S_Shot_Squarrel_Stunrel : S_UnitBullet
/// </summary>
public class S_Shot_Squarrel_Stunrel : S_UnitBullet {
	
	/// <summary>
	/// Copied from the hero's stunrelStunDuration by SpawnStunrels.
	/// </summary>
	public float stunDuration;
    /// <summary>
    /// Normal shots leave the prefab's value, while the Squarrel power shot sets 1 to mute the
    /// impact sound.
    /// </summary>
    public int shotType;
	
	protected override void OnHitUnit(S_Unit unit)
	{
        if (Locator.AudioManager != null && this.shotType == 0)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Shoot_Impact);
        }

		unit.TakeDamage(this.shotDamage, this.isCritical);
			
        CreateImpact();

        Destroy(this.gameObject);
        // Both the GameObject and this component are destroyed, so no further hits are handled.
        Destroy(this);
	}

	protected override void OnHitBattery(S_BattleBattery battery)
	{
        if (Locator.AudioManager != null && this.shotType == 0)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Squarrel_Shoot_Impact);
        }

		battery.TakeDamage(this.shotDamage, this.isCritical, this.transform.position.y);
			
        CreateImpact();

        Destroy(this.gameObject);
        Destroy(this);
	}

    /// <summary>
    /// Empty override, so hitting another bullet has no effect on this one.
    /// </summary>
    protected override void OnHitBullet(S_UnitBullet bullet)
    {

    }

}
