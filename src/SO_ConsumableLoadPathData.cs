using UnityEngine;

/// <summary>
/// Used for matching <see cref="ConsumableData.Kind"/> to a
/// specific prefab (of which is in a resources folder) for spawning.
/// </summary>
public class SO_ConsumableLoadPathData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// Populated in the inspector; this asset holds no lookup logic of its own.
    /// </summary>
    public ConsumableLoadPath[] consumableLoadPaths;
    #endregion
}
