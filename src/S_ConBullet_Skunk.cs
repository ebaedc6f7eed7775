/*
 * Poisons one unit over time, attaching to it as a child and dealing a share of its max health on
 * each tick. Start computes the poison window from the tick settings, and two coroutines then run
 * side by side: StartDuration counts elapsed seconds, and DamageUnit deals damage until that count
 * passes the window. Resetting currentSeconds from outside extends the poison.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class S_ConBullet_Skunk : S_Consumable
{
    public S_Unit unitToBeDmg;

    [Header("Bullet Settings")]
    private int numberOfTicks = 10;
    private int secondsPerTick = 1;
    private float dmgPercentPerTick = 0.05f;

    public int currentSeconds;

    private int _poisonDuration;


    private void Start()
    {
        currentSeconds = 0;
        // With the defaults (10 ticks, 1 second each) this is 9, so the loop runs while
        // currentSeconds is 0 to 9. An override of numberOfTicks from InitializeConsumableObject
        // lands first, because Start runs only after the spawner's same-frame setup call.
        _poisonDuration = (numberOfTicks - 1) * secondsPerTick;
        StartCoroutine(DamageUnit());
    }

    private IEnumerator DamageUnit()
    {
        // The seconds counter runs separately from the damage waits, so an outside reset of
        // currentSeconds to 0 restarts the window without disturbing the tick rhythm.
        StartCoroutine(StartDuration());

        while (currentSeconds <= _poisonDuration)
        {
            yield return new WaitForSeconds(secondsPerTick);

            // At the default 0.05 per tick, a unit with 400 max health loses 20 per tick, about
            // 200 across ten ticks.
            unitToBeDmg.TakeDamage(dmgPercentPerTick * unitToBeDmg.MaxHealth, true);
            yield return null;
        }
        // The Animator's "End" state takes over once the window has passed.
        GetComponent<Animator>().Play("End");
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        // Without arguments, the field defaults stay in effect.
        if (args.Length > 0)
        {
            ConsumableInitInfo cons = (ConsumableInitInfo)args[0];
            numberOfTicks = (int)cons.var1;
            dmgPercentPerTick = (float)cons.var2;
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // The base trigger dispatch is skipped, so touching colliders never reach the OnHit
        // handlers.
        return;
    }

    IEnumerator StartDuration()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            currentSeconds++;
            yield return null;
        }
    }

    #region Collider Virtuals
    protected override void OnHitUnit(S_Unit unit)
    {

    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {
        return;
    }
    #endregion
}
