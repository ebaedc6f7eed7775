using UnityEngine;

/// <summary>
/// Data set for tooltip items.
/// </summary>
[System.Serializable]
public class SO_TooltipStaticData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// Entries are authored in the inspector; nothing in this asset changes them.
    /// </summary>
    public TooltipInfo[] tooltipData;
    #endregion
}
