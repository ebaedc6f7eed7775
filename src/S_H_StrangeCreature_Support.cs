/*
 * Projectile from the strange creature's support shot. When it touches an opponent's unit, it
 * attaches a damage-taken modifier built from damageAmplifier and duration, plus a visual effect
 * that the modifier's callback destroys. Units on its own side and non-unit tower objects are
 * ignored.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// S_H_StrangeCreature_Support : S_UnitBullet
/// </summary>
public class S_H_StrangeCreature_Support : S_UnitBullet
{
    public double damageAmplifier;
    public float duration;
    public GameObject effect;
    public GameObject addEffect;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject towerObject = other.GetComponent<S_TowerObject>();
        // Only objects from the other tower count, and any type other than UNIT falls through the
        // switch.
        if (towerObject != null && towerObject.towerId != this.towerId)
        {
            switch (towerObject.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    this.OnHitUnit((S_Unit)towerObject);
                    break;
                default:
                    break;
            }
        }
    }
    protected override void OnHitUnit(S_Unit unit)
    {
        Vector3 position = unit.unitPlatform.transform.position;
        GameObject Effect;
        Effect = Instantiate(effect, position, Quaternion.identity);
        // Parenting with worldPositionStays keeps the effect at the platform position while it
        // follows the unit.
        Effect.transform.SetParent(unit.transform, true);
        // The amplifier is passed negated, together with the effect and a callback that destroys
        // the effect when the modifier ends.
        unit.AddStatsModifier(new DamageTakenSM(-damageAmplifier, duration, Effect, delegate
        {
            Destroy(Effect);
        }));
        var o = Instantiate(addEffect, new Vector3(position.x, position.y+0.5f, position.z), Quaternion.identity);
        
        if( towerId == 1)
        {
            // Euler(-180,0,-180) equals a half-turn about y, mirroring both effects for the tower
            // 1 side.
            Effect.transform.rotation = Quaternion.Euler(-180, 0, -180);
            o.transform.rotation = Quaternion.Euler(-180, 0, -180);
        }
    }
}
