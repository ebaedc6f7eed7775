/*
 * Split ghost piece that damages once and then plays its impact animation. On a hit it scales
 * shotDamage by damageFactor, enables the animator and disables its box collider. Pieces are told
 * apart by GameObject name, and only the one named "Damage_0" deals unscaled damage to batteries.
 */
using UnityEngine;

/// <summary>
/// S_Shot_SplitGhostBullet_StrangeCreature : S_UnitBullet
/// </summary>
public class S_Shot_SplitGhostBullet_StrangeCreature : S_UnitBullet
{
    public double damageFactor;
    public Animator anim;
    protected override void OnHitUnit(S_Unit unit)
    {
        // For example, a shotDamage of 100 with a damageFactor of 0.4 deals 40.
        unit.TakeDamage(this.shotDamage * this.damageFactor, this.isCritical);
        anim.enabled = true;
        // Turning off the collider stops further hits while the impact animation plays; the object
        // is not destroyed here.
        this.GetComponent<BoxCollider2D>().enabled = false;
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        // Battery damage depends on the object's name, so renaming a piece changes how much it
        // deals.
        if (this.gameObject.name == "Damage_0")
        {
            battery.TakeDamage(this.shotDamage, this.isCritical, this.transform.position.y);
        }
        else
        {
            battery.TakeDamage(this.shotDamage * this.damageFactor, this.isCritical, this.transform.position.y);
        }
        anim.enabled = true;
        this.GetComponent<BoxCollider2D>().enabled = false;
    }

    public void StartImpact()
    {
        // Starts the impact animation without a hit having to happen.
        anim.enabled = true;
    
    }
}
