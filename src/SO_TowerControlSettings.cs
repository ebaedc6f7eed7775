using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scriptable Objects that contains settings relating to player character controls.
/// </summary>
public class SO_TowerControlSettings : ScriptableObject
{
    /// <summary>
    /// Both headers stack in the inspector above the single field below.
    /// </summary>
    [Header("Tower Control Settings")]
    [Header("[Overtime]")]
    public ObscuredInt energyGainMultiplier;
}
