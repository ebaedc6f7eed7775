/*
 * Acts as a shield that deletes normal bullets from the opposing tower once OnShieldReady has set
 * shieldReady, and ignores all triggers after destroying is set.
 */
using UnityEngine;

public class S_H_SonicBeluga_Support : S_UnitBullet {

    public bool destroying;

    public bool shieldReady;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // destroying is set by the hero's timed coroutine as the shield's Destroy animation
        // starts.
        if (destroying) return;

        S_TowerObject hitObj = other.GetComponent<S_TowerObject>();

        if (hitObj != null && hitObj.towerId != towerId) {
            switch (hitObj.towerObjectType)
            {
                case TowerObjectType.BULLET:
                    OnHitBullet((S_UnitBullet)hitObj);
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        // Special bullets, and any bullet that arrives before OnShieldReady, pass through
        // untouched.
        if (shieldReady && bullet.type == BulletType.NORMAL) {
            GetComponent<Animator>().Play("OnHit");
            if (Locator.AudioManager != null)
            {
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Beluga_Skill_Support_GetHit);
            }
            Destroy(bullet.gameObject);
        }
    }

    public void OnShieldReady() {
        shieldReady = true;
    }
}
