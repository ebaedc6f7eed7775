/*
 * Honeycomb barrier: counts whole seconds from Start. Once the count reaches its shield duration,
 * it disables its collider, renames itself, plays the break sound and fires the Destroy animation
 * trigger. While it stands, it turns back bullets from another tower by reversing them and handing
 * them to its own tower. RefreshBarrierTime restarts the count, which the spawning effect uses
 * instead of adding a second barrier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Honeycomb Barrier
// This stands in place of tile
public class S_ConObj_HoneycombBarrier_Buff : S_Consumable
{
    private int _currentTime;
    private Animator anim;
    private float _shieldDuration = 10;

    private Vector3 flipRotation = new Vector3(-1, 1, 1);

    void Start()
    {
        anim = GetComponent<Animator>();
        _currentTime = 0;
        StartCoroutine(StartShieldBuff());
    }

    private IEnumerator StartShieldBuff()
    {
        StartCoroutine(StartTimer());

        // _currentTime is an int compared with a float, so a duration of 10.5 ends the loop only
        // when the count reaches 11.
        while (_currentTime < _shieldDuration)
        {
            yield return null;
        }

        DestroyObjBeforeAnim();
        anim.SetTrigger("Destroy");
    }

    private void DestroyObjBeforeAnim()
    {
        transform.GetComponent<BoxCollider2D>().enabled = false;
        transform.gameObject.name = "Destroyed Barrier";

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Honeycomb_Break);
        }
    }

    public void RefreshBarrierTime(float maxTime = 10)
    {
        _currentTime = 0;
        _shieldDuration = maxTime;
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        // Special bullets pass with no effect and no sound.
        if (bullet.type == BulletType.SPECIAL)
        {
            return;
        }

        if (bullet.towerId != controllerTower.towerId)
        {
            if (bullet.GetComponent<S_Shot_PonyTale_Ghost>() != null)
            {
                bullet.StopAllCoroutines();
                bullet.GetComponent<S_Shot_PonyTale_Ghost>().onHitHoneyCombBarrier();
            }
            
            // Reversal tries the space monkey's own reflection, then the bullet's Rigidbody2D,
            // then its parent's, and uses only the first that applies.
            if (bullet.GetComponent<S_Shot_SpaceMonkey_Normal>() != null)
            {
                bullet.GetComponent<S_Shot_SpaceMonkey_Normal>().ReflectBullet();
            }
            else if (bullet.GetComponent<Rigidbody2D>() != null)
            {
                bullet.GetComponent<Rigidbody2D>().velocity *= -1;
            }
            else if (bullet.transform.parent.GetComponent<Rigidbody2D>() != null)
            {
                bullet.transform.parent.GetComponent<Rigidbody2D>().velocity *= -1;
            }

            // Taking ownership makes the bullet count as this tower's, so the tower id check above
            // skips it on a later hit.
            bullet.towerId = controllerTower.towerId;
            bullet.controllerTower = controllerTower;
            bullet.transform.localScale = Vector3.Scale(bullet.transform.localScale, flipRotation);
        }

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Honeycomb);
        }

        if (bullet.visualInst != null)
        {
            bullet.visualInst.GetComponent<S_BulletVisual>().RepositionBullet();
        }
    }

    private IEnumerator StartTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            _currentTime++;
            yield return null;
        }
    }
}
