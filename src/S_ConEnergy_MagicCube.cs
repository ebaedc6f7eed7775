/*
 * Magic cube energy effect: once started, it adds _energyGainPerTick to the owning player's energy
 * every _secondsPerTick seconds until its one-second counter reaches _energyDuration, and then it
 * destroys itself. InitMagicCube and InitializeConsumableObject are called right after
 * instantiation, before Start, so the configured tick count is in place when Start computes the
 * duration. RefreshEnergyDuration zeroes the counter, which lengthens the running effect instead
 * of stacking a second one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Magic Cube PowerUp
public class S_ConEnergy_MagicCube : S_ConObj_MagicCube
{
  
    private int _secondsNow;
    private int _energyDuration;
    private C_Tower _controllerTower;


	private int _secondsPerTick = 1;
    private int _numberOfTicks = 10;
    private int _energyGainPerTick = 5;

    void Start()
    {
        // With the defaults, 1 second times 10 ticks gives a 10-second duration.
        _energyDuration = _secondsPerTick * _numberOfTicks;
        _secondsNow = 0;
        StartCoroutine(GrantEnergy());
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            _numberOfTicks = (int)(float)consumableInitInfo.var1;
            _energyGainPerTick = (int)(float)consumableInitInfo.var2;
        }
    }

    public void InitMagicCube(C_Tower controllerTower)
    {
        _controllerTower = controllerTower;
    }

    public void RefreshEnergyDuration()
    {
        _secondsNow = 0;
    }

    IEnumerator GrantEnergy()
    {
        StartCoroutine(StartTimer());

        while (_secondsNow < _energyDuration)
        {
            yield return new WaitForSeconds(_secondsPerTick);
            ((C_TowerControl_Player)_controllerTower.towerControl).IncrementEnergyValue(_energyGainPerTick);
        }

        Destroy(this.gameObject);
        yield return null;
    }

    IEnumerator StartTimer()
    {
        while (true)
        {
            _secondsNow++;
            yield return new WaitForSeconds(1);
            yield return null;
        }
    }
}
