using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Settings for <see cref="UnitParent" />'s children class that will be either... 
/// 
/// type1. An prefab that we instantiate at run time.
///    - if prefab, we need a level design class of its own
///    - does not contains unit stats as it will be tied to its children
///         - those extra class that contain reference to prefab, unit stats etc..
///         - unit stats stored in a SOs type class.
/// type2. A gameobject that already exists, with tower stats. 
/// 
/// difference between these two type, will be the need to load
/// specific data to be assigned to the prefabs.
/// </summary>
public class SO_TowerSettings : ScriptableObject
{
    [Header("Tower Settings")]
    [Header("[Main Core]")]
    public ObscuredDouble mainCoreRegenPerTick;
    public ObscuredFloat mainCoreRegenIntervalTime;

    [Header("[Unit Scaling]")]
    public ObscuredVector3 unitDefaultScale;

    [Header("[Unit Settings]")]
    public ObscuredFloat unitSpawnInvulTime;

    [Header("[Overtime]")]
    public ObscuredInt powerAmmoGainMultiplier;
}
