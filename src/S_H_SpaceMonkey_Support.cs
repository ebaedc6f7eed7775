/*
 * Banana shield of the monkey's support. DoThrow flies each banana from the caster to its authored
 * place, then forms the shield and enables its collider. DestroyShield ends the shield after
 * shieldDuration. While active, the shield deletes normal bullets of the opposing tower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_H_SpaceMonkey_Support : S_UnitBullet {

    [Header("Special Settings")]
    public float shieldDuration;
    public float tossDuration;

    [HideInInspector] public Vector3 castPos;
    public GameObject[] bananas;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        S_TowerObject hitObj = other.GetComponent<S_TowerObject>();

        if (hitObj != null && hitObj.towerId != towerId) {
            switch (hitObj.towerObjectType) {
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
        // Only NORMAL bullets are deleted; special bullets pass through.
        if (bullet.type == BulletType.NORMAL) {
            if (Locator.AudioManager != null)
            {
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Support_GetHit);
            }
            Destroy(bullet.gameObject);
        }
    }

    public IEnumerator DoThrow()
    {
        // The bananas' positions as placed in the prefab are saved first, because the loop below
        // moves the bananas back to castPos.
        Vector3[] bananaTargetPos = new Vector3[bananas.Length];
        for (int i = 0; i < bananaTargetPos.Length; i++)
        {
            bananaTargetPos[i] = bananas[i].transform.position;
        }

        float duration = tossDuration;
        int counter = 0;

        for (float t = 0f; t <= (1f * duration); t += Time.deltaTime)
        {
            counter = 0;
            while (counter < bananas.Length)
            {
                bananas[counter].transform.rotation *= Quaternion.Euler(0, 0, -10 * Time.timeScale);
                // t / duration runs from 0 toward 1, e.g. a tossDuration of 0.5 puts each banana
                // halfway at t = 0.25.
                bananas[counter].transform.position = Vector3.Lerp(castPos, bananaTargetPos[counter], t / duration);
                counter++;
            }
            yield return null;
        }

        counter = 0;
        while (counter < bananas.Length)
        {
            bananas[counter].transform.rotation = Quaternion.identity;
            counter++;
        }
        GetComponent<Animator>().Play("FormShield");
        // The collider is switched on only here, after the toss ends.
        GetComponent<BoxCollider2D>().enabled = true;
        StartCoroutine(DestroyShield(shieldDuration));
    }

    public IEnumerator DestroyShield(float duration)
    {
        yield return new WaitForSeconds(duration);
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Monkey_Skill_Support_Break);
        }
        // After the wait, the shield only plays its break sound and sets the Destroy trigger.
        GetComponent<Animator>().SetTrigger("Destroy");
    }
}
