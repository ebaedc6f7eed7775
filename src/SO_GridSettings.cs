/*
 * Holds tunable grid timings for drop, swap, fill, failed swap, momentum, tips and shake as an
 * asset, each stored in the anti-cheat library's obscured float type.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SO_GridSettings : ScriptableObject
{
    [Header("Grid Settings")]
    public ObscuredFloat dropTime;
    public ObscuredFloat swapSpeed;
    public ObscuredFloat fillTime;
    public ObscuredFloat fillTimeWait;
    public ObscuredFloat failSwapTime;
    public ObscuredFloat momentumSpeed;
    public ObscuredFloat tileTipsWaitTime;
    public ObscuredFloat shakeAmplitude;
    public ObscuredFloat shakeSpeed;

    /// <summary>
    /// Overtime multipliers named after dropTime, fillTime and fillTimeWait above.
    /// </summary>
    [Header("[Overtime]")]
    public ObscuredFloat overtimeDropTimeMultiplier;
    public ObscuredFloat overtimeFillTimeMultiplier;
    public ObscuredFloat overtimeFillTimeWaitMultiplier;
}
