using UnityEngine;

// Ogglitar Buff available in each unit
public class S_ConFireBuff_Ogglitar : S_Consumable
{

    // This should be initialized later
    // the Actual Consumable Obj should gives the buff counter
    private int _currentFireBuff;
    private int _ammoCharge;
    
    // Init var on Child Obj
    public GameObject visualFireBuff;
    private Vector3 _visualPos = new Vector3(0.5f, -0.3f, 0);

    private bool initHit;

    protected override void OnHitUnit(S_Unit unit)
    {
        // initHit and the disabled collider make the first touch the only one that subscribes and
        // grants ammo.
        if (!initHit)
        {
            GameObject inst = Instantiate(visualFireBuff, transform, false);
            inst.transform.localPosition = _visualPos;
            GetComponent<CircleCollider2D>().enabled = false;

            unit.OnBulletBuffHit += BulletCheck;
            controllerTower.DistributeBulletToHero(unit, _ammoCharge, false);
            initHit = true;
        }
    }

    public void InitFireBuff(int buffCounter, int ammoCharge)
    {
        // Calling this again on an existing buff resets its counter to the full amount.
        _currentFireBuff = buffCounter;
        _ammoCharge = ammoCharge;
    }

    private void BulletCheck(S_Unit unit)
    {
        _currentFireBuff--;

        // With a counter of 5 the unit gets ammo on touch and after the first four buff bullets;
        // the fifth removes the buff.
        if (_currentFireBuff <= 0)
        {
            // Unsubscribes before destroy so the unit never calls back into a destroyed buff.
            unit.OnBulletBuffHit -= BulletCheck;
            Destroy(this.gameObject);
        }
        else
        {
            controllerTower.DistributeBulletToHero(unit, _ammoCharge, false);
        }
    }
}
