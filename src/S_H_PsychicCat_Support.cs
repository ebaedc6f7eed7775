/*
 * Support zone projectile that reacts only to units of its own tower. For each such unit it spawns
 * two effects above the unit's platform and attaches a damage-taken modifier for the configured
 * duration. The modifier's callback destroys the buff effect when it ends.
 */
using UnityEngine;

public class S_H_PsychicCat_Support : S_UnitBullet
{
    public GameObject additionalEffect;
    public GameObject buffEffect;
    public float duration;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject obj = other.GetComponent<S_TowerObject>();

        // A matching towerId means an ally; enemy objects and non-unit tower objects are ignored.
        if (obj != null && obj.towerId == towerId)
        {
            switch (obj.towerObjectType)
            {
                case TowerObjectType.UNIT:
                    OnHitUnit(obj as S_Unit);
                    break;
            }
        }
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        Vector3 platformPos = unit.transform.parent.position;
        GameObject Effect = Instantiate(buffEffect, new Vector3(platformPos.x, platformPos.y + 0.5f, platformPos.z), Quaternion.identity);
        GameObject second = Instantiate(additionalEffect, new Vector3(platformPos.x, platformPos.y + 0.5f, platformPos.z), Quaternion.identity);

        // Euler(-180, 0, -180) equals a half turn around y, which mirrors both effects for tower
        // 1.
        if (towerId == 1)
        {
            Effect.transform.rotation = Quaternion.Euler(-180, 0, -180);
            second.transform.rotation = Quaternion.Euler(-180, 0, -180);
        }

        // The modifier receives this bullet's shotDamage and the duration; its callback destroys
        // the buff effect.
        unit.AddStatsModifier(new DamageTakenSM(shotDamage, duration, Effect, () =>
        {
            Destroy(Effect);
        }));
    }
}
