/*
 * Jolly bomb effect: its collider, widened to radius 1.5, is live for only 0.1 seconds, and
 * everything it touches in that window loses a share of its maximum health. The object is
 * destroyed once its particle system is no longer alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Jolly Actual Obj
public class S_ConObj_JollyBomb : S_Consumable
{
    public ParticleSystem particleSys;
    private float unitPercentDeduction = .5f;
    private float towerPercentDeduction = .1f;

    void Start()
    {
        GetComponent<CircleCollider2D>().radius = 1.5f;
        StartCoroutine(DestroyObj());

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_JollyBomb);
        }
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            unitPercentDeduction = (float)consumableInitInfo.var1;
            towerPercentDeduction = (float)consumableInitInfo.var2;
        }
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        // Damage scales with maximum health, so 0.1 of a 1000-health battery is 100.
        battery.TakeDamage(towerPercentDeduction * battery.BatteryMaxHealth, true, transform.position.y);
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {

    }
    protected override void OnHitUnit(S_Unit unit)
    {
        // With the default 0.5, a unit of 400 maximum health takes 200.
        unit.TakeDamage(unitPercentDeduction * unit.MaxHealth, true);
    }

    IEnumerator DestroyObj()
    {
        yield return new WaitForSeconds(0.1f);

        // Disabling the collider ends the hit window before the particles finish.
        GetComponent<CircleCollider2D>().enabled = false;
        while (particleSys.IsAlive())
        {
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
