/*
 * Arcing normal shot of the monkey. Movement flies it on a lob to a fixed point. On arrival,
 * SpawnRealBullet releases an impact whose children carry the damage, because the lob itself
 * ignores triggers. ReflectBullet sends the shot back toward the thrower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_Shot_SpaceMonkey_Normal : S_UnitBullet
{
    public BulletType bulletType;
    public BulletInfo bulletInfo;
    public GameObject targetingInst;

    public Vector3 sourcePos;

    public override void OnTriggerEnter2D(Collider2D other) { }

    public void SpawnRealBullet()
    {
        var impactInst = Instantiate(impactPrefab, transform.position, Quaternion.identity);
        impactInst.transform.localScale = Vector3.Scale(impactInst.transform.localScale, transform.localScale);
        int bulletCounter = impactInst.transform.childCount;
        Transform bullet;
        for (int i = 0; i < bulletCounter; i++)
        {
            // Children are looked up as Damage_0 up to the child count minus one, and missing
            // names are skipped; each one found gets this shot's damage and type and an enabled
            // collider.
            bullet = impactInst.transform.Find("Damage_" + i);
            if (bullet != null)
            {
                bullet.GetComponent<S_UnitBullet>().InitializeSpecialBullet(controllerTower, shotDamage, bulletType);
                bullet.GetComponent<BoxCollider2D>().enabled = true;
            }
        }
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Attack_Impact);
        }
        Destroy(impactInst, 1f);
        DestroyBulletImmediately(true);
    }

    public override void DestroyBulletImmediately(bool createImpact)
    {
        Destroy(targetingInst);
        // Removes the target marker, then passes false so the base adds no impact of its own.
        base.DestroyBulletImmediately(false);
    }

    public IEnumerator Movement(Vector3 target, float shotSpeed)
    {
        Vector3 startPos = transform.position;
        Vector3 endPos = target;
        float maxAlt = Mathf.Abs(Vector3.Magnitude(startPos - endPos));
        // Flight time is distance divided by speed, and the arc peaks at mid-flight at distance /
        // 1.5; e.g. 6 units at speed 3 takes 2 seconds and rises 4 units.
        float duration = Mathf.Abs(Vector3.Magnitude(startPos - endPos) / shotSpeed);

        for (float t = 0f; t <= (1f * duration); t += Time.deltaTime)
        {
            float curAlt = Mathf.Sin((t / duration) * Mathf.PI) * (maxAlt / 1.5f);
            transform.rotation *= Quaternion.Euler(0, 0, -10 * Time.timeScale);
            transform.position = Vector3.Lerp(startPos + Vector3.up * curAlt, endPos + Vector3.up * curAlt, t / duration);
            yield return null;
        }
        SpawnRealBullet();
    }

    public void ReflectBullet() {
        // Stopping all coroutines also stops the pending decay, so the return flight ends only in
        // SpawnRealBullet at sourcePos.
        StopAllCoroutines();
        StartCoroutine(Movement(sourcePos, 5f));
    }
}
