using UnityEngine;

/// <summary>
/// Used for recording the load path for every tower model
/// so we can directly spawn without checking and setting load path manually
/// </summary>
public class UnitLoadPathData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// One entry per tower model, filled in the inspector.
    /// </summary>
    public UnitLoadPath[] unitLoadPaths;
    #endregion
}
