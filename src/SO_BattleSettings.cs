/*
 * An asset holding two battle timer thresholds, stored as anti-cheat obscured ints.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SO_BattleSettings : ScriptableObject
{
    [Header("Battle Settings")]

    [Header("[Overtime]")]
    public ObscuredInt overtimeTimerThreshold;
    public ObscuredInt doubleEnergyTimerThreshold;
}
