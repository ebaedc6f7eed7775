using UnityEngine;

/// <summary>
/// Used for recording the load path for every tutorial model
/// so we can directly spawn without checking and setting load path manually
/// </summary>
public class SO_TutorialDataLoadPathData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// Entries are authored in the inspector and keep the order they were entered in.
    /// </summary>
    public TutorialDataLoadPath[] loadPathData;
    #endregion
}
