/*
 * Support wall created by the hero's shotId 2. It ignores every collision until OnWallReady sets
 * ready. Once ready, it removes opposing NORMAL bullets on contact without an impact effect and
 * plays its own hit animation and sound, and the wall itself is not destroyed by hits. Its
 * BulletDecay does not destroy it: after the lifetime it clears ready and fires the "Destroy"
 * trigger.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Inherits from the S_UnitBullet, with slightly differing on-hit behaviours
/// </summary>
public class S_H_CombatWombat_Support : S_UnitBullet
{
    public bool ready;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!ready)
            return;

        S_TowerObject script = other.GetComponent<S_TowerObject>();
        // Own-tower objects and colliders without an S_TowerObject pass through.
        if (script != null && script.towerId != towerId)
        {
            switch (script.towerObjectType)
            {
                case TowerObjectType.BULLET:
                    // SPECIAL bullets are not blocked.
                    if(((S_UnitBullet)script).type == BulletType.NORMAL) {
                        this.OnHitBullet((S_UnitBullet)script);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        GetComponent<Animator>().Play("OnHit");
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Wombat_Skill_Support_GetHit);
        }
        bullet.DestroyBulletImmediately(false);
    }

    public override IEnumerator BulletDecay(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);
        // ready is cleared first, so bullets arriving during the destroy animation pass through.
        ready = false;
        GetComponent<Animator>().SetTrigger("Destroy");
    }

    public void OnWallReady()
    {
        ready = true;
    }
}
